/*
 * Options window contract for the worker count, the core-count label and logging.
 */
using System.Windows.Forms;

namespace BenchmarkBuilder.UserInterface.Options
{
    public interface IOptionsView
    {
        int NumberOfBackgroundWorkers { get; set; }
        void SetCoreCountLabel(string text);
        bool EnableLogging { get; set; }

        /// <summary>
        /// Write-only: callers can disable the view but cannot read the state back.
        /// </summary>
        bool IsDisabled { set; }
    }
}
