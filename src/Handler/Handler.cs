/*
 * Validates benchmark-builder settings that arrive as strings, converts them to numbers and lists,
 * and passes them to a HandlerProcessor whose status messages are re-raised as events.
 * HandlerParameter holds the raw input. HandlerService.RunHandlerProcessor first runs
 * CheckParameters, then parses the percentage and summary lists, calls Process, and raises
 * ProcessorFinished on both the failed-check path and the processing path. GetStatsFilename builds
 * the path of the stats CSV from the same settings. The remaining classes are small data holders
 * for catchments, benchmark rows, per-percent counts and summary statistics.
 */
using System;
using System.Collections.Generic;
using System.IO;

using BenchmarkBuilder.EventArguments;
using Quamezo.Utilities;

namespace BenchmarkBuilder.Handler
{
    /// <summary>
    /// Catchment number with its land and water areas. Ordering uses Catchnum alone, so sorting a
    /// list puts catchments in ascending number order whatever their areas; comparing against null
    /// throws NullReferenceException.
    /// </summary>
    internal class HandlerCatchment : IComparable<HandlerCatchment>
    {
        public int Catchnum { get; set; }
        public double AreaLand { get; set; }
        public double AreaWater { get; set; }

        public HandlerCatchment(int catchnum)
        {
            this.Catchnum = catchnum;
        }

        public int CompareTo(HandlerCatchment other)
        {
            return this.Catchnum.CompareTo(other.Catchnum);
        }
    }

    /// <summary>
    /// Benchmark identifier with its catchment numbers; the constructor does not create Catchments,
    /// so it stays null until a caller assigns a list.
    /// </summary>
    internal class HandlerBenchmarkRow
    {
        public string BenchmarkID { get; set; }
        public List<Int32> Catchments { get; set; }

        public HandlerBenchmarkRow()
        {
        }
    }

    /// <summary>
    /// Every numeric setting is kept as the string the user entered and is parsed only by
    /// HandlerService. The long constructor does not set BenchmarkIdentifier, the uniqueness and
    /// summary flags or the two enums, so they keep their defaults (null, false and the zero enum
    /// value) until assigned.
    /// </summary>
    public class HandlerParameter
    {
        public string BuilderOutputFilename { get; set; }
        public string BuilderOutputAreaLandFilename { get; set; }
        public string BuilderOutputAreaWaterFilename { get; set; }
        public string BuilderUpstreamFilename { get; set; }
        public string BuilderDownstreamFilename { get; set; }
        /// <summary>
        /// Must parse as a number between 0 and 1 inclusive, or CheckParameters rejects the run.
        /// </summary>
        public string BenchmarkLevelIntactness { get; set; }
        /// <summary>
        /// Must parse as a number between 0 and 100 inclusive, or CheckParameters rejects the run.
        /// </summary>
        public string AreaTargetProportion { get; set; }
        public string BenchmarkIdentifier { get; set; }

        /// <summary>
        /// Uniqueness settings
        /// </summary>
        public bool UniquenessEnabled { get; set; }
        public UniquenessComparisonTypes UniquenessComparisonType { get; set; }
        public UniquenessByTypes UniquenessByType { get; set; }
        /// <summary>
        /// Comma-separated integers such as "10,20,50"; they must not be empty when
        /// UniquenessEnabled is true.
        /// </summary>
        public string UniquePercentages { get; set; }

        /// <summary>
        /// Summary settings
        /// </summary>
        public bool SummaryEnabled { get; set; }
        /// <summary>
        /// Comma-separated numbers, parsed only when SummaryEnabled is true; CheckParameters does
        /// not look at this value or the one below.
        /// </summary>
        public string SummaryIntactnessValues { get; set; }
        public string SummaryAreaTargetProportions { get; set; }

        public HandlerParameter()
        {
        }

        public HandlerParameter(string outputfile, string arealandfile, string areawaterfile, string upstreamfile, string downstreamfile, string intactness, string areatargetprop, string uniquepercentages, string summaryintactnessvals, string summaryareatargets)
        {
            this.BuilderOutputFilename = outputfile;
            this.BuilderOutputAreaLandFilename = arealandfile;
            this.BuilderOutputAreaWaterFilename = areawaterfile;
            this.BuilderUpstreamFilename = upstreamfile;
            this.BuilderDownstreamFilename = downstreamfile;
            this.BenchmarkLevelIntactness = intactness;
            this.AreaTargetProportion = areatargetprop;
            this.UniquePercentages = uniquepercentages;
            this.SummaryIntactnessValues = summaryintactnessvals;
            this.SummaryAreaTargetProportions = summaryareatargets;
        }
    }

    /// <summary>
    /// Runs one validation-and-processing pass at a time on the calling thread and reports progress
    /// and outcome through the events below.
    /// </summary>
    public class HandlerService
    {
        /// <summary>
        /// True only while the processing phase of RunHandlerProcessor is executing; it is false
        /// again before ProcessorFinished is raised.
        /// </summary>
        public bool IsRunning { get; private set; }
        public bool ProcessorHasError { get; private set; }
        public HandlerParameter HandlerParameters { get; set; }

        // Events
        public event EventHandler<StatusEventArgs> ProcessorStatusChanged = delegate { };
        /// <summary>
        /// Each event starts with an empty handler, so raising it works even when nothing has
        /// subscribed.
        /// </summary>
        public event EventHandler<StatusEventArgs> ProcessorError = delegate { };
        public event EventHandler<EventArgs> ProcessorFinished = delegate { };
        public event EventHandler<StatusEventArgs> ParameterError = delegate { };

        public HandlerService(HandlerParameter handlerParams)
        {
            HandlerParameters = handlerParams;
        }

        /// <summary>
        /// Resets both flags at the start so that a reused service does not report the previous
        /// run's error.
        /// </summary>
        public void RunHandlerProcessor()
        {
            IsRunning = false;
            ProcessorHasError = false;
            if (CheckParameters())
            {
                IsRunning = true;

                // Build the list of percentages
                List<int> uniquePercentages = new List<int>();
                // When uniqueness is off, the list stays empty even if UniquePercentages holds
                // text.
                if (HandlerParameters.UniquenessEnabled)
                {
                    // Items are split on commas without trimming; Convert.ToInt32 accepts
                    // surrounding spaces, so "10, 20" gives 10 and 20. This conversion sits
                    // outside the try and relies on CheckParameters having accepted each item.
                    string[] tempPercs = HandlerParameters.UniquePercentages.Split(',');
                    foreach (string t in tempPercs)
                    {
                        uniquePercentages.Add(Convert.ToInt32(t));
                    }
                }

                // The summary lists are never validated in CheckParameters, so they are converted
                // inside the try: an empty or non-numeric item is reported as a processor error.
                try
                {
                    // Build the list of summary intactness values
                    List<double> intactnessList = new List<double>();
                    if (HandlerParameters.SummaryEnabled)
                    {
                        // A null SummaryIntactnessValues throws on Split here; the catch below
                        // turns that into a ProcessorError.
                        string[] tempIntVals = HandlerParameters.SummaryIntactnessValues.Split(',');
                        foreach (string t in tempIntVals)
                        {
                            intactnessList.Add(Convert.ToDouble(t));
                        }
                    }

                    // Build the list of summary area target proportion values
                    List<double> summaryAreaTargetList = new List<double>();
                    if (HandlerParameters.SummaryEnabled)
                    {
                        string[] tempAreaTargetVals = HandlerParameters.SummaryAreaTargetProportions.Split(',');
                        foreach (string t in tempAreaTargetVals)
                        {
                            summaryAreaTargetList.Add(Convert.ToDouble(t));
                        }
                    }

                    // A new processor is created for each run, and its status messages are
                    // forwarded through HandlerProcessor_StatusChanged.
                    HandlerProcessor proc = new HandlerProcessor();
                    proc.StatusChanged += HandlerProcessor_StatusChanged;
                    // Exceptions from Process and from the summary lists are turned into
                    // ProcessorError. ProcessorFinished still fires afterwards, so listeners must
                    // check ProcessorHasError to tell success from failure.
                    proc.Process(HandlerParameters.BuilderOutputFilename,
                                    HandlerParameters.BuilderOutputAreaLandFilename,
                                    HandlerParameters.BuilderOutputAreaWaterFilename,
                                    HandlerParameters.BuilderUpstreamFilename,
                                    HandlerParameters.BuilderDownstreamFilename,
                                    Convert.ToDouble(HandlerParameters.BenchmarkLevelIntactness),
                                    Convert.ToDouble(HandlerParameters.AreaTargetProportion),
                                    HandlerParameters.BenchmarkIdentifier,
                                    HandlerParameters.UniquenessEnabled,
                                    HandlerParameters.UniquenessComparisonType,
                                    HandlerParameters.UniquenessByType,
                                    uniquePercentages,
                                    HandlerParameters.SummaryEnabled,
                                    intactnessList,
                                    summaryAreaTargetList);
                }
                catch (Exception e)
                {
                    // The flag is set before the event is raised, so ProcessorError handlers
                    // already see ProcessorHasError as true.
                    ProcessorHasError = true;
                    OnProcessorError(e.Message);
                }
                // Cleared on both success and error, so IsRunning is false by the time
                // ProcessorFinished is raised.
                IsRunning = false;
            }
            else
            {
                // The specific reason has already gone out through ParameterError inside
                // CheckParameters; no ProcessorError is raised on this path.
                ProcessorHasError = true;
            }
            // Listeners must read ProcessorHasError to tell whether the run produced output.
            OnProcessorFinished();
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, so only one ParameterError
        /// message is raised per call. Only the builder output file is required to exist; the
        /// upstream and downstream files are optional.
        /// </summary>
        private bool CheckParameters()
        {
            if (!File.Exists(HandlerParameters.BuilderOutputFilename))
            {
                OnParameterError("Builder output file does not exist!\n" + HandlerParameters.BuilderOutputFilename);
                return false;
            }

            // File.Exists returns false for a null or empty path, so the second clause lets an
            // unset upstream file pass while a set but missing path fails.
            if (!File.Exists(HandlerParameters.BuilderUpstreamFilename) &&
                !String.IsNullOrEmpty(HandlerParameters.BuilderUpstreamFilename))
            {
                OnParameterError("Builder upstream file does not exist!\n" + HandlerParameters.BuilderUpstreamFilename);
                return false;
            }

            if (!File.Exists(HandlerParameters.BuilderDownstreamFilename) &&
                !String.IsNullOrEmpty(HandlerParameters.BuilderDownstreamFilename))
            {
                OnParameterError("Builder downstream file does not exist!\n" + HandlerParameters.BuilderDownstreamFilename);
                return false;
            }

            if (!Numeric.IsNumeric(HandlerParameters.BenchmarkLevelIntactness))
            {
                OnParameterError("Benchmark Intactness Threshold must be a number! - " + HandlerParameters.BenchmarkLevelIntactness);
                return false;
            }

            if (!Numeric.IsNumeric(HandlerParameters.AreaTargetProportion))
            {
                OnParameterError("Area target percent must be a number! - " + HandlerParameters.AreaTargetProportion);
                return false;
            }

            // Intactness and target proportion must be within bounds
            if ((Convert.ToDouble(HandlerParameters.BenchmarkLevelIntactness) < 0.0) ||
                (Convert.ToDouble(HandlerParameters.BenchmarkLevelIntactness) > 1.0))
            {
                // Both ends are inclusive: 0 and 1 pass, while 1.2 or -0.1 fail.
                OnParameterError("Intactness Threshold must be in the range 0-1! - " + HandlerParameters.BenchmarkLevelIntactness);
                return false;
            }

            if ((Convert.ToDouble(HandlerParameters.AreaTargetProportion) < 0.0) ||
                (Convert.ToDouble(HandlerParameters.AreaTargetProportion) > 100.0))
            {
                // Both ends are inclusive: 0 and 100 pass, while 100.5 fails.
                OnParameterError("Area target must be in the range 0-100! - " + HandlerParameters.AreaTargetProportion);
                return false;
            }

            // Validate percentages
            if (!String.IsNullOrEmpty(HandlerParameters.UniquePercentages))
            {
                // The items are checked even when uniqueness is disabled, so "10,x" blocks a run
                // that would never use the percentages.
                string[] tempPercs = HandlerParameters.UniquePercentages.Split(',');
                foreach (var t in tempPercs)
                {
                    if (!Numeric.IsInteger(t))
                    {
                        OnParameterError("Percent must be integer! - " + t);
                        return false;
                    }
                }
            }
            else if (HandlerParameters.UniquenessEnabled)
            {
                // An empty list only fails when uniqueness is enabled; with uniqueness off, empty
                // is accepted.
                OnParameterError("Invalid percentages!");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the path of the stats file.
        /// </summary>
        public string GetStatsFilename()
        {
            // Returns null when the output file is missing or intactness or area target proportion
            // is not numeric. Callers can use this method before RunHandlerProcessor, so it
            // repeats those checks instead of relying on CheckParameters.
            if (File.Exists(HandlerParameters.BuilderOutputFilename) && Numeric.IsNumeric(HandlerParameters.BenchmarkLevelIntactness) && Numeric.IsNumeric(HandlerParameters.AreaTargetProportion))
            {
                // The stats file goes in the same folder as the builder output and takes its base
                // name without the extension.
                string tempFile = Path.GetFileNameWithoutExtension(HandlerParameters.BuilderOutputFilename);
                string tempPath = Path.GetDirectoryName(HandlerParameters.BuilderOutputFilename);
                // Values are scaled by 100 and rounded to whole numbers, so an intactness of 0.8
                // gives "80"; the text depends on the current culture's ToString.
                string tempI = Math.Round(Convert.ToDouble(HandlerParameters.BenchmarkLevelIntactness) * 100, 0).ToString();
                // Unlike intactness, AreaTargetProportion is validated as 0-100 rather than 0-1,
                // yet it is also multiplied by 100 here. A target of 25 gives "_t2500", while 0.25
                // gives "_t25".
                string tempT = Math.Round(Convert.ToDouble(HandlerParameters.AreaTargetProportion) * 100, 0).ToString();
                string retFile;
                if (HandlerParameters.UniquenessEnabled)
                {
                    // Enum.GetName gives the member name, or null for a value that is not defined,
                    // which then adds nothing to the name.
                    string tempC = Enum.GetName(typeof(UniquenessComparisonTypes), HandlerParameters.UniquenessComparisonType);
                    string tempU = Enum.GetName(typeof(UniquenessByTypes), HandlerParameters.UniquenessByType);

                    // With output "out.csv", intactness 0.8 and target 0.25, the result is
                    // "out_BLIT_i80_t25_STATS_<comparison>_<by>.csv" in the output file's folder.
                    retFile = Path.Combine(tempPath, tempFile + "_BLIT_i" + tempI + "_t" + tempT + "_STATS_" + tempC + "_" + tempU + ".csv");
                }
                else
                {
                    // Without uniqueness the name ends at "_STATS.csv", e.g.
                    // "out_BLIT_i80_t25_STATS.csv".
                    retFile = Path.Combine(tempPath, tempFile + "_BLIT_i" + tempI + "_t" + tempT + "_STATS.csv");
                }
                return retFile;
            }
            return null;
        }

        // Handle event from HandlerProcessor object
        void HandlerProcessor_StatusChanged(object sender, StatusEventArgs e)
        {
            // Re-raises the processor's status text unchanged, with this service as the sender, so
            // listeners subscribe only to the service.
            OnProcessorStatusChanged(e.Status);
        }

        // Methods to fire Events
        protected virtual void OnProcessorStatusChanged(string text)
        {
            // The On methods below are virtual, so a subclass can change how each event is raised.
            if (ProcessorStatusChanged != null)
            {
                ProcessorStatusChanged(this, new StatusEventArgs(text));
            }
        }

        protected virtual void OnParameterError(string text)
        {
            if (ParameterError != null)
            {
                ParameterError(this, new StatusEventArgs(text));
            }
        }

        protected virtual void OnProcessorError(string text)
        {
            if (ProcessorError != null)
            {
                ProcessorError(this, new StatusEventArgs(text));
            }
        }

        protected virtual void OnProcessorFinished()
        {
            if (ProcessorFinished != null)
            {
                ProcessorFinished(this, new EventArgs());
            }
        }
    }

    /// <summary>
    /// Pairs a uniqueness percent with a count of items. CompareTo compares other against this,
    /// reversing the order, so Sort puts the highest Percent first: 10, 90, 50 sorts to 90, 50, 10.
    /// </summary>
    internal class HandlerPercentCount : IComparable<HandlerPercentCount>
    {
        public int Percent { get; set; }
        public int Count { get; set; }

        public HandlerPercentCount(int perc, int cnt)
        {
            this.Percent = perc;
            this.Count = cnt;
        }

        public int CompareTo(HandlerPercentCount other)
        {
            return other.Percent.CompareTo(this.Percent);
        }
    }

    /// <summary>
    /// Holds counts and averages for PBs and BAs, filled in by the caller; the constructor creates
    /// both percent lists empty so the Add methods can be used at once.
    /// </summary>
    internal class HandlerStatistic
    {
        public int NumberOfPBs { get; set; }
        public double AverageCatchmentsPerPB { get; set; }

        public int NumberOfUniquePBs { get; set; }
        public int NumberOfUniquePBsAreaGreaterThanAreaTarget { get; set; }
        public int NumberOfUniquePBsAWILandWaterGreaterThanBenchmarkIntactness { get; set; }
        public int NumberOfAreaFailuresAmongUniquePBs { get; set; }
        public int NumberOfBenchmarkFailuresAmongUniquePBs { get; set; }
        public int NumberOfUniqueBenchmarkAreas { get; set; }
        public int NumberOfBenchmarkAreas { get; set; }

        public double AverageAreaTargetUniquePBs { get; set; }
        public double AverageAreaOfLandWaterUniquePBs { get; set; }
        public double AverageAWIOfLandWaterUniquePBs { get; set; }

        public double AverageAreaOfLandUniquePBs { get; set; }
        public double AverageAWIOfLandUniquePBs { get; set; }
        public double AverageAreaOfWaterUniquePBs { get; set; }
        public double AverageAWIOfWaterUniquePBs { get; set; }

        public double AverageNumberOfCatchmentsPerUniquePB { get; set; }

        public double AverageAreaTargetUniqueBAs { get; set; }
        public double AverageAreaOfLandWaterUniqueBAs { get; set; }
        public double AverageAWIOfLandWaterUniqueBAs { get; set; }

        public double AverageAreaOfLandUniqueBAs { get; set; }
        public double AverageAWIOfLandUniqueBAs { get; set; }
        public double AverageAreaOfWaterUniqueBAs { get; set; }
        public double AverageAWIOfWaterUniqueBAs { get; set; }

        public double AverageNumberOfCatchmentsPerUniqueBA { get; set; }

        public List<HandlerPercentCount> UniquePBPercents { get; set; }
        public List<HandlerPercentCount> UniqueBAPercents { get; set; }

        public HandlerStatistic()
        {
            this.UniquePBPercents = new List<HandlerPercentCount>();
            this.UniqueBAPercents = new List<HandlerPercentCount>();
        }

        /// <summary>
        /// Appends without checking for an existing entry for the same percent; entries stay in
        /// insertion order until sorted.
        /// </summary>
        public void AddUniquePBPercent(int percent, int count)
        {
            this.UniquePBPercents.Add(new HandlerPercentCount(percent, count));
        }

        public void AddUniqueBAPercent(int percent, int count)
        {
            this.UniqueBAPercents.Add(new HandlerPercentCount(percent, count));
        }

    }
}
