/*
 * Abstracts the handler window. It exposes the builder output file paths, the benchmark,
 * uniqueness and summary parameters, and calls for status text, tooltips, file picking and
 * enabling controls. Intactness values, proportions, identifiers and percentage lists are all
 * exposed as strings, so callers must parse and validate them.
 */
using System.Windows.Forms;
using BenchmarkBuilder.Handler;
using BenchmarkBuilder.Utils;

namespace BenchmarkBuilder.UserInterface.Handler
{
    public interface IHandlerView
    {
        //Builder
        string BuilderOutputFile { get; set; }
        string BuilderOutputAreaLandFile { get; set; }
        string BuilderOutputAreaWaterFile { get; set; }
        string BuilderUpstreamFile { get; set; }
        string BuilderDownstreamFile { get; set; }


        //Benchmark Parameters
        string BenchmarkIntactness { get; set; }
        string AreaTargetProportion { get; set; }
        string BenchmarkIdentifier { get; set; }

        //Uniqueness parameters
        bool UniquenessEnabled { get; set; }
        /// <summary>
        /// Both uniqueness enums include Unknown, so code reading these properties must handle that
        /// value as well as the real choices.
        /// </summary>
        UniquenessComparisonTypes UniquenessComparisonType { get; set; }
        UniquenessByTypes UniquenessByType { get; set; }
        string UniquePercentages { get; set; }

        //Summary parameters
        bool SummaryEnabled { get; set; }
        string SummaryIntactnessValues { get; set; }
        string SummaryAreaTargetProportions { get; set; }


        void ShowErrorMessage(string text, string caption);
        void ShowProgressStatus(string text);
        void UpdateViewResultsStatus(string text);
        void SetControlToolTip(Control ctrl, string caption);
        /// <summary>
        /// Takes the current filename and a FileDialogFilter, and returns the filename to use as a
        /// string.
        /// </summary>
        string GetFilename(string currentFilename, FileDialogFilter fileFilters);

        void EnableControls(bool enable);
        void EnableProcessButton(bool enable);
        void EnableViewResultsStatusLabel(bool enable);
    }

    
}
