/*
 * Builds one catchment aggregation per seed and writes the results as CSV files.
 * RunBuilderProcessor validates the parameters, loads a neighbour table, a catchment attribute
 * table and a sorted stream list, then reads the seed table and starts a pool of background
 * workers, each running a BuilderProcessor on one seed at a time. Catchment seeds and reserve
 * seeds have parallel start, work and completion handlers that share the counters, the worker list
 * and the output slots. Completion handlers store each result by seed position and hand the worker
 * the next seed. Once every worker is retired, PostRun writes the files or reports cancellation.
 */
using System;
using System.ComponentModel;
using BenchmarkBuilder.EventArguments;
using BenchmarkBuilder.Exceptions;
using BenchmarkBuilder.Models.CatchmentModel;
using BenchmarkBuilder.Models.SeedModel;
using BenchmarkBuilder.Utils;
using Quamezo.Utilities;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using BenchmarkBuilder.Controls;

namespace BenchmarkBuilder.Builder
{
    /// <summary>
    /// Runs one build at a time. IsRunning doubles as the cancellation flag that every stage
    /// checks, and the completion handlers lock on this instance while they update the shared
    /// counters and worker flags.
    /// </summary>
    public class BuilderService
    {
        // fields ...
        #region Fields...
        private CatchmentNeighbourTable _nbrTable;
        /// <summary>
        /// Loaded after the neighbour table, which its constructor takes. Every output writer
        /// indexes its Records list by CatchmentIndex.Index.
        /// </summary>
        private CatchmentTable _catchTable;
        /// <summary>
        /// Holds one entry per catchment record, built from the record's Index, Order2 and Order1_3
        /// and sorted by the entry type's own ordering. Every processor is given this list.
        /// </summary>
        private List<Models.StreamModel.StreamCatchIndexOrder> _orderedStreams;
        /// <summary>
        /// Seed table for the catchment-seed worker path; the start method reads one record from it
        /// by seed position.
        /// </summary>
        private SeedCatchmentTable _seedsTable;
        /// <summary>
        /// Seed table for the reserve worker path, read by seed position in the same way.
        /// </summary>
        private SeedReserveTable _seedReservesTable;

        /// <summary>
        /// Has one slot per seed, pre-filled with placeholders whose CatchmentAggregation is null.
        /// Each completed result overwrites the slot at its StartSeedListIndex, so the files keep
        /// seed order whatever order the workers finish in.
        /// </summary>
        private List<BuilderOutput> _builderOutputs;
        /// <summary>
        /// In the worker paths, this counts the seeds handed out so far; after the increment in a
        /// completion handler, the next seed to start is at position _seedRunCount - 1. In the
        /// sequential builders it counts the seeds processed.
        /// </summary>
        private int _seedRunCount;
        /// <summary>
        /// Number of seed records. It bounds the hand-out of seeds and is written into the file
        /// headers and the final status text.
        /// </summary>
        private int _seedMaxCount;

        /// <summary>
        /// Counts every worker completion, including cancelled and failed ones, and is reported as
        /// the progress value.
        /// </summary>
        private int _completedCount;
        /// <summary>
        /// Holds the workers of the current run. A worker whose IsCancelled flag is set is retired,
        /// and PostRun runs only when all of them are retired.
        /// </summary>
        private List<ExtendedBackgroundWorker> _workers;
        /// <summary>
        /// Counts PostRun calls since RunBuilderProcessor last reset it.
        /// </summary>
        private int _postRunCount;
        #endregion
        // end of fields ...

        // properties ...
        #region Properties...
        public BuilderParameter BuilderParameters { get; set; }
        /// <summary>
        /// A value below one means one worker per processor core. The worker count is also capped
        /// at the number of seeds.
        /// </summary>
        public int NumberOfBackgroundWorkers { get; set; }
        /// <summary>
        /// Set when RunBuilderProcessor starts, before any validation.
        /// </summary>
        public DateTime StartTime { get; private set; }
        /// <summary>
        /// Set only after the output files are written, so a cancelled run leaves it unchanged.
        /// </summary>
        public DateTime FinishTime { get; private set; }
        /// <summary>
        /// Set by PostRun to completed of total, for example "5 of 5", and only on a run that
        /// reaches the save step.
        /// </summary>
        public string LastStatus { get; private set; }
        /// <summary>
        /// True from the start of RunBuilderProcessor until the end of PostRun. Any stage that sets
        /// it false turns the rest of the run into a cancellation.
        /// </summary>
        public bool IsRunning { get; private set; }
        public bool ProcessorHasError { get; private set; }
        /// <summary>
        /// Copied into each worker argument object when a seed is started.
        /// </summary>
        public bool IsLogging { get; set; }
        #endregion
        // end of properties ...

        // events ...
        #region Events...
        public event EventHandler<StatusEventArgs> ProcessorStatusChanged =
            delegate
                {
                };
        /// <summary>
        /// Raised with a seed count: seeds done in the sequential builders, worker completions in
        /// the worker paths. Like the other events, it starts with an empty delegate, so the On
        /// methods can raise it without a null check.
        /// </summary>
        public event EventHandler<ProgressEventArgs> ProcessorProgressChanged =
            delegate
                {
                };
        /// <summary>
        /// Raised when a worker throws, or when a reserve names a catchment that cannot be found.
        /// The run then ends as cancelled, not finished.
        /// </summary>
        public event EventHandler<StatusEventArgs> ProcessorError = delegate
            {
            };
        /// <summary>
        /// Raised once, just before the output files are written.
        /// </summary>
        public event EventHandler<StatusEventArgs> ProcessorSavingOutput =
            delegate
                {
                };
        /// <summary>
        /// Raised only after all output files have been written.
        /// </summary>
        public event EventHandler<EventArgs> ProcessorFinished = delegate
            {
            };
        /// <summary>
        /// Raised by PostRun whenever IsRunning is false. This covers a user Cancel, parameter and
        /// load errors, and worker errors.
        /// </summary>
        public event EventHandler<EventArgs> ProcessorCancelled = delegate
            {
            };
        /// <summary>
        /// Carries the number of seed records read.
        /// </summary>
        public event EventHandler<FileLoadedEventArgs> SeedFileLoaded = delegate
            {
            };
        /// <summary>
        /// Raised by CheckParameters with the first failing check only.
        /// </summary>
        public event EventHandler<StatusEventArgs> ParameterError = delegate
            {
            };
        /// <summary>
        /// Raised with the exception message when a table fails to load.
        /// </summary>
        public event EventHandler<StatusEventArgs> LoadDataError = delegate
            {
            };
        #endregion
        // end of events ...

        // constructors ...
        #region Constructors...

        // no builder parameters (set later)...
        public BuilderService()
        {
            IsRunning = false;
            // BuilderParameters stays null here. It must be set before RunBuilderProcessor is
            // called, because CheckParameters reads it at once.
            NumberOfBackgroundWorkers = 1;
            IsLogging = false;
        }

        #endregion
        // end of constructors ...

        #region MethodsToProcessBuilder
        public void RunBuilderProcessor()
        {
            // RunBuilderProcessor returns as soon as the workers are started. The run ends later,
            // when a completion handler calls PostRun.
            StartTime = DateTime.Now;
            IsRunning = true;
            // Both counters are reset so that a second run on the same instance starts clean.
            _seedRunCount = 0;
            _postRunCount = 0;

            // main processing...
            if (CheckParameters())
            {
                // Error and Cancelled both leave IsRunning false, so the PostRun in the else
                // branch reports a cancellation rather than saving output.
                if (LoadData() == LoadDataReturnTypes.Success)
                {
                    // Cancel may have been called from another thread while the tables were
                    // loading.
                    if (IsRunning)
                    {
                        // construct the benchmark builder outputs...
                        if (BuilderParameters.SeedType == SeedTypes.Catchment)
                        {
                            // Catchment seeds and reserve seeds use separate worker handlers, but
                            // both paths end in PostRun.
                            DoSeedCatchmentBuilderBackgroundWorker();
                        }
                        else
                        {
                            DoSeedReserveBuilderBackgroundWorker();
                        }
                    }
                    else
                    {
                        // basically this is a cancelled result...
                        PostRun();
                    }
                }
                else
                {
                    PostRun();
                }
            }
            else
            {
                // Clearing IsRunning makes PostRun raise ProcessorCancelled instead of trying to
                // save output.
                IsRunning = false;
                PostRun();
            }
        }

        /// <summary>
        /// Loads in three stages and checks IsRunning before each one, so a Cancel between stages
        /// returns Cancelled. A failing load clears IsRunning, raises LoadDataError and returns
        /// Error, and the later tables are not loaded.
        /// </summary>
        private LoadDataReturnTypes LoadData()
        {
            // loads the files from the builderparams...
            if (IsRunning)
            {
                OnProcessorStatusChanged("Reading neighbour table...");
                _nbrTable = null;
                try
                {
                    // The neighbour table comes first because the catchment table constructor
                    // takes it.
                    _nbrTable = new CatchmentNeighbourTable(BuilderParameters.NbrFilename, BuilderParameters.NbrTable,
                                                            BuilderParameters.NbrCatchnumHeader,
                                                            BuilderParameters.NbrNeighbourHeader);
                }
                catch (Exception err)
                {
                    IsRunning = false;
                    OnLoadDataError(err.Message);
                    return LoadDataReturnTypes.Error;
                }
            }
            else
            {
                // Returned without raising any event; the caller's PostRun raises
                // ProcessorCancelled.
                return LoadDataReturnTypes.Cancelled;
            }

            if (IsRunning)
            {
                OnProcessorStatusChanged("Reading catchment attribute table...");
                _catchTable = null;
                try
                {
                    // The column names for areas, ids, stream orders, stream length, intactness,
                    // zone and isolation all come from the parameters.
                    _catchTable = new CatchmentTable(_nbrTable,
                                                     BuilderParameters.PATFilename, BuilderParameters.PATTable,
                                                     BuilderParameters.PATAreaLandHeader,
                                                     BuilderParameters.PATAreaWaterHeader,
                                                     BuilderParameters.PATUIdHeader, BuilderParameters.PATCatchnumHeader,
                                                     BuilderParameters.PATSubSubCodeHeader,
                                                     BuilderParameters.PATBasinHeader,
                                                     BuilderParameters.PATOrder1Header, BuilderParameters.PATOrder2Header,
                                                     BuilderParameters.PATOrder3Header,
                                                     BuilderParameters.PATStreamLengthHeader,
                                                     BuilderParameters.PATIntactnessHeader,
                                                     BuilderParameters.PATZoneHeader,
                                                     BuilderParameters.PATIsolatedHeader);
                }
                catch (Exception err)
                {
                    IsRunning = false;
                    OnLoadDataError(err.Message);
                    return LoadDataReturnTypes.Error;
                }
            }
            else
            {
                return LoadDataReturnTypes.Cancelled;
            }

            if (IsRunning)
            {
                // presort catchments for easy access to stream lengths in sample algorithm...
                OnProcessorStatusChanged("Sorting stream table...");
                _orderedStreams = new List<Models.StreamModel.StreamCatchIndexOrder>();
                foreach (var catchment in _catchTable.Records)
                {
                    // Each entry keeps the record's Index, so the sorted list can still be mapped
                    // back to catchment records.
                    _orderedStreams.Add(new Models.StreamModel.StreamCatchIndexOrder(catchment.Index, catchment.Order2,
                                                                                  catchment.Order1_3));
                }
                // Sorts in place, using the entry type's own comparison.
                _orderedStreams.Sort();
            }
            else
            {
                return LoadDataReturnTypes.Cancelled;
            }

            // Reached only if IsRunning stayed true through all three stages.
            return LoadDataReturnTypes.Success;
        }

        /// <summary>
        /// Ends a run. If IsRunning is still true, it saves the outputs and raises
        /// ProcessorFinished; otherwise it raises ProcessorCancelled. In both cases it clears
        /// IsRunning. Completion handlers call it while holding the lock on this instance, and a C#
        /// lock can be taken again on the same thread.
        /// </summary>
        private void PostRun()
        {
            // Only the counter update is locked here; the files are written after the lock is
            // released.
            lock (this)
            {
                _postRunCount++;
            }
            if (IsRunning)
            {

                // For example, with 5 seeds all completed this reads "5 of 5". With zero seeds it
                // reads "0 of 0".
                LastStatus = _completedCount + " of " + _seedMaxCount;
                OnProcessorSavingOutput(LastStatus + " saving output...");

                // write the output to a file...
                DateTime dateTime = DateTime.Now;
                // Both writers get the same timestamp, so all the files of one run share a name
                // prefix.
                SaveOutput(_builderOutputs, dateTime);
                // Written after SaveOutput and outside its directory check; CheckParameters has
                // already required the output directory to exist.
                SaveAreaOutput(_builderOutputs, _catchTable, dateTime);
                FinishTime = DateTime.Now;
                OnProcessorFinished();
            }
            else
            {
                OnProcessorCancelled();
            }

            // Cleared last, so ProcessorFinished and ProcessorCancelled handlers still see the
            // value IsRunning had before.
            IsRunning = false;
        }

        /// <summary>
        /// Clears IsRunning first, so completion handlers retire workers instead of starting new
        /// seeds, then asks every worker to stop. CancelAsync only sets the worker's pending flag.
        /// A busy worker's completion handler still runs when its DoWork returns.
        /// </summary>
        public void Cancel()
        {
            IsRunning = false;
            // _workers stays null until a worker path has started.
            if (_workers != null)
            {
                foreach (ExtendedBackgroundWorker worker in _workers)
                {
                    worker.CancelAsync();
                }
            }
        }
        #endregion

        #region DoSeedBuilder
        /// <summary>
        /// Builds every catchment seed one after another on the calling thread and returns the
        /// outputs in seed order. If the seed table fails to load, it clears IsRunning, calls
        /// PostRun and returns null. IsRunning is checked after each seed, so a Cancel stops the
        /// loop after the current seed and returns the outputs built so far.
        /// </summary>
        private List<BuilderOutput> DoSeedCatchmentBuilder(CatchmentTable catchTable, List<Models.StreamModel.StreamCatchIndexOrder> orderedStreams)
        {
            // seeds builder...
            // loads the seeds...
            OnProcessorStatusChanged("Reading seed table...");
            SeedCatchmentTable seeds = null;
            try
            {
                seeds = new SeedCatchmentTable(BuilderParameters.SeedFilename, BuilderParameters.SeedTable,
                                                  BuilderParameters.SeedCatchnumHeader,
                                                  BuilderParameters.SeedAreaTargetHeader);
            }
            catch (Exception err)
            {
                //Error load the seed data...
                IsRunning = false;
                OnLoadDataError(err.Message);
                PostRun();
                return null;
            }
            _seedRunCount = 0;
            // The total is set before SeedFileLoaded is raised, so progress values can be read
            // against it.
            _seedMaxCount = seeds.Records.Count;
            OnSeedFileLoaded(seeds.Records.Count);
            List<BuilderOutput> builderOutputs = new List<BuilderOutput>();

            // loop all the seeds...
            for (int counter = 0; counter < seeds.Records.Count; counter++)
            {
                // The loop counter is the seed's position and is passed to the processor as its
                // list index.
                SeedCatchment seed = seeds.Records[counter];
                // process the data...
                BuilderProcessor proc = new BuilderProcessor(catchTable, orderedStreams,
                                                             SeedTypes.Catchment, seed, counter,
                                                             BuilderParameters.ConstructBenchmarks,
                                                             Numeric.GetDoubleList(BuilderParameters.RunIntactnessThreshold),
                                                             Convert.ToDouble(BuilderParameters.RunAreaTargetMultiplier),
                                                             BuilderParameters.RunAreaTargetType,
                                                             BuilderParameters.RunHandleIsolatedCatchments,
                                                             BuilderParameters.RunOutputUpstreamCatchments,
                                                             BuilderParameters.RunOutputDownstreamCatchments,
                                                             BuilderParameters.RunOutputHydrologyMetrics, false);
                // Each output row is named PB_ plus the seed's catchnum.
                proc.Build();
                // save the output...
                builderOutputs.Add(new BuilderOutput(proc.CatchmentAggregation, proc.UpstreamCatchments, proc.DownstreamCatchments, proc.AggregationStats, proc.StartSeedListIndex,
                                                         "PB_" + seed.Catchnum));
                // process the iteration progress...
                _seedRunCount++;
                OnProcessorProgressChanged(_seedRunCount);
                if (!IsRunning)
                {
                    break;
                }
            }
            _seedRunCount++;
            return builderOutputs;
        }

        /// <summary>
        /// Runs the same sequential loop for reserve seeds. Each reserve becomes a seed catchment
        /// made from its first catchnum and its area target, and its remaining catchments are added
        /// before the build.
        /// </summary>
        private List<BuilderOutput> DoSeedReserveBuilder(CatchmentTable catchTable, List<Models.StreamModel.StreamCatchIndexOrder> orderedStreams)
        {
            // seeds builder...
            // loads the 'seeds'...
            OnProcessorStatusChanged("Reading seed table...");
            SeedReserveTable seedReserves = null;
            try
            {
                seedReserves = new SeedReserveTable(BuilderParameters.SeedFilename, BuilderParameters.SeedTable,
                                                     BuilderParameters.SeedReserveNameHeader,
                                                     BuilderParameters.SeedAreaTargetHeader,
                                                     BuilderParameters.SeedCatchnumHeader);
            }
            catch (Exception err)
            {
                IsRunning = false;
                OnLoadDataError(err.Message);
                PostRun();
                return null;
            }
            _seedRunCount = 0;
            _seedMaxCount = seedReserves.Records.Count;
            OnSeedFileLoaded(seedReserves.Records.Count);
            List<BuilderOutput> builderOutputs = new List<BuilderOutput>();

            // loop all the seeds...
            for (int counter = 0; counter < seedReserves.Records.Count; counter++)
            {
                SeedReserve seedReserve = seedReserves.Records[counter];
                // Catchnums[0] requires every reserve to list at least one catchnum.
                SeedCatchment seed = new SeedCatchment(seedReserve.Catchnums[0],
                                                       seedReserve.AreaTarget);
                // process the data...
                BuilderProcessor proc = new BuilderProcessor(catchTable, orderedStreams,
                                                             SeedTypes.Reserve, seed, counter,
                                                             BuilderParameters.ConstructBenchmarks,
                                                             Numeric.GetDoubleList(BuilderParameters.RunIntactnessThreshold),
                                                             Convert.ToDouble(BuilderParameters.RunAreaTargetMultiplier),
                                                             BuilderParameters.RunAreaTargetType,
                                                             BuilderParameters.RunHandleIsolatedCatchments,
                                                             BuilderParameters.RunOutputUpstreamCatchments,
                                                             BuilderParameters.RunOutputDownstreamCatchments,
                                                             BuilderParameters.RunOutputHydrologyMetrics, false);
                // add the other reserve catchments...
                if (proc.AddSeedReserveCatchments(seedReserve.Catchnums))
                {
                    // Build runs only when AddSeedReserveCatchments reports success. The output is
                    // added either way and is named after the reserve.
                    proc.Build();
                }

                // save the output...
                builderOutputs.Add(new BuilderOutput(proc.CatchmentAggregation, proc.UpstreamCatchments, proc.DownstreamCatchments, proc.AggregationStats, proc.StartSeedListIndex,
                                                         seedReserve.Name));
                // process the iteration progress...
                _seedRunCount++;
                OnProcessorProgressChanged(_seedRunCount);
                if (!IsRunning)
                {
                    break;
                }
            }
            return builderOutputs;
        }

        /// <summary>
        /// Starts the catchment-seed worker path. It loads the seed table, pre-fills one output
        /// slot per seed, sizes the worker pool and starts each worker on its own first seed.
        /// SeedCatchment_RunWorkerCompleted hands out the later seeds, so this method returns while
        /// work is still running.
        /// </summary>
        private void DoSeedCatchmentBuilderBackgroundWorker()
        {
            // seeds builder...
            // loads the seeds...
            if (IsRunning)
            {
                OnProcessorStatusChanged("Reading seed table...");
                // Cleared first, so a failed load leaves no table from an earlier run.
                _seedsTable = null;
                try
                {
                    _seedsTable = new SeedCatchmentTable(BuilderParameters.SeedFilename, BuilderParameters.SeedTable,
                                                   BuilderParameters.SeedCatchnumHeader,
                                                   BuilderParameters.SeedAreaTargetHeader);
                }
                catch (Exception err)
                {
                    //Error load the seed data...
                    IsRunning = false;
                    OnLoadDataError(err.Message);
                    PostRun();
                    return;
                }
            }
            else
            {
                // The run was cancelled before the seed table was read, and PostRun reports the
                // cancellation.
                PostRun();
                return;
            }

            _seedMaxCount = _seedsTable.Records.Count;
            OnSeedFileLoaded(_seedMaxCount);
            // Each placeholder carries its own position as StartSeedListIndex and a null
            // aggregation, which the writers skip.
            _builderOutputs = new List<BuilderOutput>(_seedMaxCount);
            for (int i = 0; i < _seedMaxCount; i++)
            {
                _builderOutputs.Add(new BuilderOutput(null, null, null, null, i, null));
            }

            // initialise workers...
            int numWorkers = NumberOfBackgroundWorkers;
            // A worker count below one means "use one worker per processor core". If the core
            // count comes back as zero, one worker is used.
            if (numWorkers < 1)
            {
                CPUInformation info = new CPUInformation();
                info.GetCPUCount();
                if (info.ProcessorCoreCount != 0)
                {
                    numWorkers = info.ProcessorCoreCount;
                }
                else
                {
                    numWorkers = 1;
                }
            }
            // There are never more workers than seeds. With zero seeds, no worker is created or
            // started, so the run is finished straight after the start loop below.
            if (_seedMaxCount < numWorkers)
            {
                numWorkers = _seedMaxCount;
            }

            // The start loop below claims seeds 0 to numWorkers - 1. Example: 5 seeds and 2
            // workers set this to 2. Three completions raise it to 3, 4 and 5 and start seeds 2, 3
            // and 4. The next two completions reach 6 and 7, which exceed 5, so both workers are
            // retired.
            _seedRunCount = numWorkers;
            OnProcessorStatusChanged("Initializing workers...");
            // Restarts at zero, so the progress events of this run count from the beginning.
            _completedCount = 0;
            _workers = new List<ExtendedBackgroundWorker>();
            for (int i = 0; i < numWorkers; i++)
            {
                _workers.Add(new ExtendedBackgroundWorker());
                // Handlers are attached before any worker starts, so no completion can be missed.
                _workers[i].RunWorkerCompleted += SeedCatchment_RunWorkerCompleted;
                _workers[i].DoWork += SeedCatchment_DoWork;
                // Required for CancelAsync, which throws on a worker that does not support
                // cancellation.
                _workers[i].WorkerSupportsCancellation = true;
                _workers[i].IsCancelled = false;
                // Records the worker's position in _workers.
                _workers[i].Index = i;
            }
            // run the workers...
            for (int i = 0; i < numWorkers; i++)
            {
                // Worker i starts on seed i.
                SeedCatchmentStartWorker(_workers[i], i);
            }
            // With no seeds, PostRun writes files that hold only their headers.
            if (numWorkers == 0)
            {
                PostRun();
            }
        }

        /// <summary>
        /// Builds the argument object for one seed and starts the worker on it. The thresholds and
        /// multiplier have passed CheckParameters; when not constructing, the thresholds are not
        /// read and a single threshold of 0 is given.
        /// </summary>
        private void SeedCatchmentStartWorker(ExtendedBackgroundWorker worker, int seedListIndex)
        {
            // seedListIndex must be below the number of seed records; the completion handler
            // passes values no higher than _seedMaxCount - 1.
            SeedCatchment seed = _seedsTable.Records[seedListIndex];
            BuilderSeedCatchmentArgument args = new BuilderSeedCatchmentArgument(_catchTable, _orderedStreams,
                                        SeedTypes.Catchment, seed, seedListIndex,
                                        BuilderParameters.ConstructBenchmarks,
                                        BuilderParameters.ConstructBenchmarks ? Numeric.GetDoubleList(BuilderParameters.RunIntactnessThreshold) : new List<double>(){0},
                                        Convert.ToDouble(BuilderParameters.RunAreaTargetMultiplier),
                                        BuilderParameters.RunAreaTargetType,
                                        BuilderParameters.RunHandleIsolatedCatchments,
                                        BuilderParameters.RunOutputUpstreamCatchments,
                                        BuilderParameters.RunOutputDownstreamCatchments,
                                        BuilderParameters.RunOutputHydrologyMetrics, IsLogging);
            // The completion handler also calls this on the same worker. That is allowed because
            // BackgroundWorker is no longer busy when it raises RunWorkerCompleted.
            worker.RunWorkerAsync(args);
        }

        /// <summary>
        /// Runs on a thread-pool thread. It rebuilds a BuilderProcessor from the argument object,
        /// builds it and returns the output through e.Result. Any exception thrown here is not
        /// caught, so it reaches the completion handler as e.Error.
        /// </summary>
        private void SeedCatchment_DoWork(object sender, DoWorkEventArgs e)
        {
            ExtendedBackgroundWorker worker = (ExtendedBackgroundWorker)sender;
            BuilderSeedCatchmentArgument args = (BuilderSeedCatchmentArgument)e.Argument;
            // process the data...
            BuilderProcessor proc = new BuilderProcessor(args.CatchmentsTable, args.StreamsList,
                                         args.SeedType, args.StartSeed, args.StartSeedListIndex,
                                         args.IsConstructingBenchmarks, args.IntactnessThresholds,
                                         args.AreaTargetMultiplier, args.AreaTargetType, args.IsHandleIsolatedCatchments,
                                         args.IsOutputUpstreamCatchments, args.IsOutputDownstreamCatchments,
                                         args.IsOutputHydrologyMetrics, false);
            // The processor receives its worker and the DoWork arguments before Build is called.
            proc.Worker = worker;
            proc.WorkEventArgs = e;
            proc.Build();

            // send the result back...
            e.Result = new BuilderOutput(proc.CatchmentAggregation, proc.UpstreamCatchments, proc.DownstreamCatchments, proc.AggregationStats, proc.StartSeedListIndex,
                "PB_" + args.StartSeed.Catchnum);

        }

        /// <summary>
        /// Runs once per finished seed. It counts the completion, stores a good result in its seed
        /// slot and restarts the same worker on the next unclaimed seed. Otherwise it retires the
        /// worker, and once all workers are retired it calls PostRun.
        /// </summary>
        private void SeedCatchment_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Locks this instance, so counters, slots and IsCancelled flags are changed by only
            // one handler at a time when handlers run on different threads.
            lock (this)
            {
                ExtendedBackgroundWorker worker = (ExtendedBackgroundWorker)sender;
                _completedCount++;
                OnProcessorProgressChanged(_completedCount);
                // Cancel runs before the result check below, so IsRunning is false by then and
                // e.Result, which rethrows when Error is set, is never read.
                if (e.Error != null)
                {
                    // A worker that threw stops the whole run, as a missing reserve catchment does.
                    Cancel();
                    OnProcessorError(e.Error.Message);
                }
                // e.Result is read only for a worker that was not cancelled, because reading it
                // after a cancellation throws. A false IsRunning also covers a user Cancel.
                if ((!e.Cancelled) && (IsRunning))
                {
                    // Claims the next seed by position; see the example in
                    // DoSeedCatchmentBuilderBackgroundWorker.
                    _seedRunCount += 1;
                    // get the result...
                    var builderOutput = (BuilderOutput)e.Result;
                    _builderOutputs[builderOutput.StartSeedListIndex] = builderOutput;
                    // start another worker...
                    if (_seedRunCount <= _seedMaxCount)
                    {
                        // Returning here skips the retire check, since this worker is busy again.
                        SeedCatchmentStartWorker(worker, _seedRunCount - 1);
                        return;
                    }
                    else
                    {
                        // No seeds are left, so this worker is retired.
                        worker.IsCancelled = true;
                    }
                }
                else
                {
                    // Cancelled, failed or stopped runs retire the worker without storing a
                    // result, which leaves the placeholder in its seed's slot.
                    worker.IsCancelled = true;
                }
                // isAnyWorkerActive is set to true when any worker is still active.
                // PostRun therefore runs only when every worker has been flagged IsCancelled.
                bool isAnyWorkerActive = false;
                foreach (var localWorker in _workers)
                {
                    if (!localWorker.IsCancelled)
                    {
                        isAnyWorkerActive = true;
                    }
                }

                if (!isAnyWorkerActive)
                {
                    PostRun();
                }
            }
        }

        /// <summary>
        /// The reserve version of DoSeedCatchmentBuilderBackgroundWorker, with the same loading,
        /// slot pre-fill, worker sizing and start order, but with the reserve handlers attached.
        /// </summary>
        private void DoSeedReserveBuilderBackgroundWorker()
        {
            // seeds builder...
            // loads the seeds...
            if (IsRunning)
            {
                OnProcessorStatusChanged("Reading seed table...");
                _seedReservesTable = null;
                try
                {
                    _seedReservesTable = new SeedReserveTable(BuilderParameters.SeedFilename, BuilderParameters.SeedTable,
                                                           BuilderParameters.SeedReserveNameHeader,
                                                           BuilderParameters.SeedAreaTargetHeader,
                                                           BuilderParameters.SeedCatchnumHeader);
                }
                catch (Exception err)
                {
                    //Error load the seed data...
                    IsRunning = false;
                    OnLoadDataError(err.Message);
                    PostRun();
                    return;
                }
            }
            else
            {
                PostRun();
                return;
            }

            _seedMaxCount = _seedReservesTable.Records.Count;
            OnSeedFileLoaded(_seedMaxCount);
            _builderOutputs = new List<BuilderOutput>(_seedMaxCount);
            for (int i = 0; i < _seedMaxCount; i++)
            {
                _builderOutputs.Add(new BuilderOutput(null, null, null, null, i, null));
            }

            // initialise workers...
            int numWorkers = NumberOfBackgroundWorkers;
            // Below one means one worker per processor core, with a fallback of one worker when
            // the core count is zero.
            if (numWorkers < 1)
            {
                CPUInformation info = new CPUInformation();
                info.GetCPUCount();
                if (info.ProcessorCoreCount != 0)
                {
                    numWorkers = info.ProcessorCoreCount;
                }
                else
                {
                    numWorkers = 1;
                }
            }
            // Workers are capped at the seed count. Zero seeds gives zero workers, and PostRun is
            // then called at once below.
            if (_seedMaxCount < numWorkers)
            {
                numWorkers = _seedMaxCount;
            }

            // As in the catchment path, the start loop below claims the first numWorkers seeds.
            _seedRunCount = numWorkers;
            OnProcessorStatusChanged("Initializing workers...");
            _completedCount = 0;
            _workers = new List<ExtendedBackgroundWorker>();
            for (int i = 0; i < numWorkers; i++)
            {
                _workers.Add(new ExtendedBackgroundWorker());
                _workers[i].RunWorkerCompleted += SeedReserve_RunWorkerCompleted;
                _workers[i].DoWork += SeedReserve_DoWork;
                _workers[i].WorkerSupportsCancellation = true;
                _workers[i].IsCancelled = false;
                _workers[i].Index = i;
            }

            // run the workers...
            for (int i = 0; i < numWorkers; i++)
            {
                SeedReserveStartWorker(_workers[i], i);
            }
            if (numWorkers == 0)
            {
                PostRun();
            }
        }

        /// <summary>
        /// Starts a worker on the reserve at the given index. As for catchment seeds, the thresholds
        /// are read only when constructing; otherwise a single threshold of 0 is given.
        /// </summary>
        private void SeedReserveStartWorker(ExtendedBackgroundWorker worker, int seedListIndex)
        {
            // The whole reserve goes into the argument object; SeedReserve_DoWork converts it to a
            // seed catchment.
            SeedReserve seedReserve = _seedReservesTable.Records[seedListIndex];
            BuilderSeedReserveArgument args = new BuilderSeedReserveArgument(_catchTable, _orderedStreams,
                                        SeedTypes.Reserve, seedReserve, seedListIndex,
                                        BuilderParameters.ConstructBenchmarks,
                                        BuilderParameters.ConstructBenchmarks ? Numeric.GetDoubleList(BuilderParameters.RunIntactnessThreshold) : new List<double>() { 0 },
                                        Convert.ToDouble(BuilderParameters.RunAreaTargetMultiplier),
                                        BuilderParameters.RunAreaTargetType,
                                        BuilderParameters.RunHandleIsolatedCatchments,
                                        BuilderParameters.RunOutputUpstreamCatchments,
                                        BuilderParameters.RunOutputDownstreamCatchments,
                                        BuilderParameters.RunOutputHydrologyMetrics, IsLogging);
            worker.RunWorkerAsync(args);
        }

        /// <summary>
        /// Converts the reserve to a seed catchment from its first catchnum and its area target. It
        /// then adds all of the reserve's catchnums to the processor and builds only if that
        /// succeeds.
        /// </summary>
        private void SeedReserve_DoWork(object sender, DoWorkEventArgs e)
        {
            ExtendedBackgroundWorker worker = (ExtendedBackgroundWorker)sender;
            // starts a seed catchment processor...
            BuilderSeedReserveArgument args = (BuilderSeedReserveArgument)e.Argument;
            // convert seed reserve to seed catchment...
            SeedCatchment seed = new SeedCatchment(args.StartSeed.Catchnums[0],
                                                   args.StartSeed.AreaTarget);
            // process the data...
            BuilderProcessor proc = new BuilderProcessor(args.CatchmentsTable, args.StreamsList,
                                        args.SeedType, seed, args.StartSeedListIndex,
                                        args.IsConstructingBenchmarks, args.IntactnessThresholds,
                                        args.AreaTargetMultiplier, args.AreaTargetType, args.IsHandleIsolatedCatchments,
                                        args.IsOutputUpstreamCatchments, args.IsOutputDownstreamCatchments,
                                        args.IsOutputHydrologyMetrics, false);
            proc.Worker = worker;
            proc.WorkEventArgs = e;
            try
            {
                if (proc.AddSeedReserveCatchments(args.StartSeed.Catchnums))
                {
                    proc.Build();
                }
            }
            catch (ValueNotFoundException err)
            {
                // A reserve catchnum that cannot be found stops the whole run. Cancel clears
                // IsRunning and e.Result stays unset, so the completion handler retires this
                // worker without reading a result. These events are raised on the worker's thread.
                Cancel();
                OnProcessorStatusChanged("Adding reserve seed catchments...");
                OnProcessorError(err.Message);
                return;
            }

            // send the result back...
            e.Result = new BuilderOutput(proc.CatchmentAggregation, proc.UpstreamCatchments, proc.DownstreamCatchments, proc.AggregationStats, proc.StartSeedListIndex,
                args.StartSeed.Name);

        }

        /// <summary>
        /// Uses the same scheduling as SeedCatchment_RunWorkerCompleted, but restarts workers
        /// through SeedReserveStartWorker.
        /// </summary>
        private void SeedReserve_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            lock (this)
            {
                ExtendedBackgroundWorker worker = (ExtendedBackgroundWorker)sender;
                _completedCount++;
                OnProcessorProgressChanged(_completedCount);
                if (e.Error != null)
                {
                    // Exceptions other than ValueNotFoundException from SeedReserve_DoWork arrive
                    // here and end the run in the same way.
                    Cancel();
                    OnProcessorError(e.Error.Message);
                }
                if ((!e.Cancelled) && (IsRunning))
                {
                    _seedRunCount += 1;
                    // get the result...
                    var builderOutput = (BuilderOutput)e.Result;
                    _builderOutputs[builderOutput.StartSeedListIndex] = builderOutput;
                    // start another worker...
                    if (_seedRunCount <= _seedMaxCount)
                    {
                        SeedReserveStartWorker(worker, _seedRunCount - 1);
                        return;
                    }
                    else
                    {
                        worker.IsCancelled = true;
                    }
                }
                else
                {
                    worker.IsCancelled = true;
                }

                // PostRun runs only once every worker is retired.
                bool isAnyWorkerActive = false;
                foreach (var localWorker in _workers)
                {
                    if (!localWorker.IsCancelled)
                    {
                        isAnyWorkerActive = true;
                    }
                }

                if (!isAnyWorkerActive)
                {
                    PostRun();
                }
            }
        }
        #endregion

        #region OutputMethods
        /// <summary>
        /// Writes the row file and, when their flags are set, the upstream, downstream and
        /// hydrology files. Every file name starts with the output directory plus the timestamp as
        /// year_month_day_hourminute. Two runs within the same minute therefore write to the same
        /// names, and the earlier files are replaced.
        /// </summary>
        private void SaveOutput(List<BuilderOutput> builderOutputs, DateTime date)
        {
            // save file outputs...
            if (Directory.Exists(BuilderParameters.OutputDirectory))
            {
                string filePrefix = Path.Combine(BuilderParameters.OutputDirectory, date.ToString("yyyy_MM_dd_HHmm"));

                // write the row file format...
                SaveRowFile(builderOutputs, filePrefix, date);

                // write the upstream catchments file format...
                if (BuilderParameters.RunOutputUpstreamCatchments)
                {
                    GetUpDownStreamFileHeader(date);
                    SaveUpStreamFile(builderOutputs, filePrefix, date);
                }

                // write the downstream catchments file format...
                if (BuilderParameters.RunOutputDownstreamCatchments)
                {
                    SaveDownStreamFile(builderOutputs, filePrefix, date);
                }

                // write the hydrology metrics file format...
                if (BuilderParameters.RunOutputHydrologyMetrics)
                {
                    SaveHydrologyMetricsFile(builderOutputs, filePrefix, date);
                }
            }
        }

        /// <summary>
        /// Writes a header describing the run's parameters, then one line per built output. Each
        /// line holds the name, a PB_ label and the stats from the first catchment in the
        /// aggregation, followed by every catchnum in order.
        /// </summary>
        private void SaveRowFile(List<BuilderOutput> builderOutputs, string filePrefix, DateTime date)
        {
            // FileMode.Create replaces any existing file of the same name.
            TextWriter localTextWriter =
                new StreamWriter(new FileStream(filePrefix + "_ROW.csv", FileMode.Create, FileAccess.ReadWrite));
            string header =
                "# Builder Version: " + App.GetAppVersion() + ", Seed File: " +
                Path.GetFileName(BuilderParameters.SeedFilename) + " ( " + _seedMaxCount + " seeds ), Area Target Type = " +
                Enum.GetName(BuilderParameters.RunAreaTargetType.GetType(),
                             BuilderParameters.RunAreaTargetType) + ", Area Target Multiplier = " +
                BuilderParameters.RunAreaTargetMultiplier + ", Catchment-level Intactness >= " +
                BuilderParameters.RunIntactnessThreshold + ", Date/Time: " + date.ToString("yyyy_MM_dd_HHmm") +
                ", ROW STRUCTURE: Name, PBx, Area Target (m2), Area of whole PB (m2), Area Weighted Intactness of whole PB, Area of terrestrial component of PB (m2), Area Weighted Intactness of terrestrial component of PB, Area of aquatic component of PB (m2), Area Weighted Intactness of aquatic component of PB, Area target proportion, Seed, 2nd catchment added, 3rd catchment added, ...";
            localTextWriter.WriteLine(header);
            // Placeholder slots with no aggregation write no line, so the file can have fewer rows
            // than there are seeds.
            foreach (BuilderOutput r in builderOutputs)
            {
                // handle errors...
                if (r.CatchmentAggregation != null)
                {
                    // Example: catchments 101, 205 and 330 give "name,PB_101,<eight
                    // stats>,101,205,330". The seed catchnum appears both in the label and as the
                    // first list item.
                    bool isFirst = true;
                    StringBuilder row = new StringBuilder();
                    foreach (CatchmentIndex catchmentIndex in r.CatchmentAggregation.Catchments)
                    {
                        if (isFirst)
                        {
                            row.Append(r.SeedName + ",PB_" + catchmentIndex.Catchnum + "," +
                                       r.AggregationStats.AreaTarget + "," +
                                       r.AggregationStats.CumulativeArea_LandWater + "," +
                                       r.AggregationStats.AreaWeightedMeanIntactness_LandWater + "," +
                                       r.AggregationStats.CumulativeArea_Land + "," +
                                       r.AggregationStats.AreaWeightedMeanIntactness_Land + "," +
                                       r.AggregationStats.CumulativeArea_Water + "," +
                                       r.AggregationStats.AreaWeightedMeanIntactness_Water + "," +
                                       r.AggregationStats.AreaTargetProportion + "," +
                                       catchmentIndex.Catchnum);
                            isFirst = false;
                        }
                        else
                        {
                            row.Append("," + catchmentIndex.Catchnum);
                        }
                    }
                    localTextWriter.WriteLine(row.ToString());
                }
            }
            localTextWriter.Close();
        }

        /// <summary>
        /// Header shared by the upstream and downstream files. It matches the row file header
        /// except for the row structure text.
        /// </summary>
        private string GetUpDownStreamFileHeader(DateTime date)
        {
            return "# Builder Version: " + App.GetAppVersion() + ", Seed File: " +
                   Path.GetFileName(BuilderParameters.SeedFilename) + " ( " + _seedMaxCount + " seeds ), Area Target Type = " +
                   Enum.GetName(BuilderParameters.RunAreaTargetType.GetType(),
                                BuilderParameters.RunAreaTargetType) + ", Area Target Multiplier = " +
                   BuilderParameters.RunAreaTargetMultiplier + ", Catchment-level Intactness >= " +
                   BuilderParameters.RunIntactnessThreshold + ", Date/Time: " + date.ToString("yyyy_MM_dd_HHmm") +
                   ", ROW STRUCTURE: Name, PBx, List of Catchments upstream of the PB.";
        }

        /// <summary>
        /// Writes one line per built output: the name, a PB_ label from the first aggregation
        /// catchment, then the catchnum of each upstream catchment. It is called only when upstream
        /// output is requested.
        /// </summary>
        private void SaveUpStreamFile(List<BuilderOutput> builderOutputs, string filePrefix, DateTime date)
        {
            // write the upstream catchments file...
            TextWriter textWriterUp = new StreamWriter(filePrefix + "_ROW_UPSTREAM_CATCHMENTS.csv");
            textWriterUp.WriteLine(GetUpDownStreamFileHeader(date));
            foreach (BuilderOutput r in builderOutputs)
            {
                if (r.CatchmentAggregation != null)
                {
                    StringBuilder row = new StringBuilder(r.SeedName + ",PB_" + r.CatchmentAggregation.Catchments[0].Catchnum);
                    foreach (CatchmentIndex catchnumber in r.UpstreamCatchments)
                    {
                        row.Append("," + catchnumber.Catchnum);
                    }
                    textWriterUp.WriteLine(row.ToString());
                }
            }
            textWriterUp.Close();
        }

        /// <summary>
        /// Uses the same layout as the upstream file but lists the downstream catchnums.
        /// </summary>
        private void SaveDownStreamFile(List<BuilderOutput> builderOutputs, string filePrefix, DateTime date)
        {
            // write the downstream catchments file...
            TextWriter textWriterDown = new StreamWriter(filePrefix + "_ROW_DOWNSTREAM_CATCHMENTS.csv");
            textWriterDown.WriteLine(GetUpDownStreamFileHeader(date));
            foreach (BuilderOutput r in builderOutputs)
            {
                if (r.CatchmentAggregation != null)
                {
                    StringBuilder row = new StringBuilder(r.SeedName + ",PB_" + r.CatchmentAggregation.Catchments[0].Catchnum);
                    foreach (CatchmentIndex catchnumber in r.DownstreamCatchments)
                    {
                        row.Append("," + catchnumber.Catchnum);
                    }
                    textWriterDown.WriteLine(row.ToString());
                }
            }
            textWriterDown.Close();
        }

        /// <summary>
        /// Writes one line per built output, with three upstream and three downstream columns:
        /// total area (land plus water), area-weighted intactness and total stream length, each
        /// rounded to four places. Example: upstream areas 10 and 30 with intactness 1.0 and 0.5
        /// give an area of 40 and an intactness of (10 + 15) / 40 = 0.625.
        /// </summary>
        private void SaveHydrologyMetricsFile(List<BuilderOutput> builderOutputs, string filePrefix, DateTime date)
        {
            // Indexed by CatchmentIndex.Index below.
            List<Models.CatchmentModel.Catchment> catchmentsList = _catchTable.Records;
            // write the hydrology metrics file...
            TextWriter textWriterHydrologyMetrics = new StreamWriter(filePrefix + "_HYDROLOGY_METRICS.csv");
            const string header =
                "Name,PBx,UpstreamArea,UpstreamAWI,UpstreamLength,DownstreamArea,DownstreamAWI,DownstreamLength";
            textWriterHydrologyMetrics.WriteLine(header);
            foreach (BuilderOutput r in builderOutputs)
            {
                if (r.CatchmentAggregation != null)
                {
                    // upstream metrics...
                    StringBuilder row =
                        new StringBuilder(r.SeedName + ",PB_" + r.CatchmentAggregation.Catchments[0].Catchnum);
                    // A null or empty list writes three empty fields, which keeps the downstream
                    // columns aligned.
                    if (r.UpstreamCatchments != null && r.UpstreamCatchments.Count > 0)
                    {
                        double localArea = 0;
                        double localAWI = 0;
                        foreach (CatchmentIndex catchmentIndex in r.UpstreamCatchments)
                        {
                            double catchArea = (catchmentsList[catchmentIndex.Index].AreaLand +
                                                catchmentsList[catchmentIndex.Index].AreaWater);
                            localArea += catchArea;
                            localAWI += (catchmentsList[catchmentIndex.Index].Intactness * catchArea);
                        }
                        // The sum of intactness times area, divided by the total area.
                        double localAWIResult = localAWI / localArea;
                        row.Append("," + System.Math.Round(localArea, 4));
                        row.Append("," + System.Math.Round(localAWIResult, 4));

                        // Stream length is summed in a second pass over the same list.
                        double localLength = 0;
                        foreach (CatchmentIndex catchmentIndex in r.UpstreamCatchments)
                        {
                            localLength += catchmentsList[catchmentIndex.Index].StreamLength;
                        }
                        row.Append("," + System.Math.Round(localLength, 4));
                    }
                    else
                    {
                        row.Append(",,,");
                    }

                    // downstream metrics...
                    if (r.DownstreamCatchments != null && r.DownstreamCatchments.Count > 0)
                    {
                        // Same computation for the downstream list, with the same empty-field
                        // fallback.
                        double localArea = 0;
                        double localAWI = 0;
                        foreach (CatchmentIndex catchmentIndex in r.DownstreamCatchments)
                        {
                            double catchArea = (catchmentsList[catchmentIndex.Index].AreaLand +
                                                catchmentsList[catchmentIndex.Index].AreaWater);
                            localArea += catchArea;
                            localAWI += (catchmentsList[catchmentIndex.Index].Intactness * catchArea);
                        }
                        double localAWIResult = localAWI / localArea;
                        row.Append("," + System.Math.Round(localArea, 4));
                        row.Append("," + System.Math.Round(localAWIResult, 4));

                        double localLength = 0;
                        foreach (CatchmentIndex catchmentIndex in r.DownstreamCatchments)
                        {
                            localLength += catchmentsList[catchmentIndex.Index].StreamLength;
                        }
                        row.Append("," + System.Math.Round(localLength, 4));
                    }
                    else
                    {
                        row.Append(",,,");
                    }

                    textWriterHydrologyMetrics.WriteLine(row.ToString());
                }
            }
            textWriterHydrologyMetrics.Close();
        }

        #endregion

        /// <summary>
        /// Writes two files, one for land area and one for water area, with one line per built
        /// output. Each line holds the name, a PB_ label, then the area of each aggregation
        /// catchment in aggregation order, read from the catchment table by Index.
        /// </summary>
        private void SaveAreaOutput(List<BuilderOutput> builderOutputs, CatchmentTable catchTable, DateTime date)
        {
            string filePrefix = Path.Combine(BuilderParameters.OutputDirectory, date.ToString("yyyy_MM_dd_HHmm"));
            TextWriter localTextWriter =
                new StreamWriter(new FileStream(filePrefix + "_ROW_AREALAND.csv", FileMode.Create, FileAccess.ReadWrite));

            // land
            string header =
                "Name, PBx, Seed area land, 2nd catchment area land, 3rd catchment area land, ...";
            localTextWriter.WriteLine(header);
            foreach (BuilderOutput r in builderOutputs)
            {
                // handle errors...
                if (r.CatchmentAggregation != null)
                {
                    StringBuilder sb = new StringBuilder();
                    CatchmentIndex seed = r.CatchmentAggregation.Catchments[0];
                    // The label takes its catchnum from the catchment table record, not from the
                    // CatchmentIndex itself.
                    sb.Append(r.SeedName + ",PB_" + catchTable.Records[seed.Index].Catchnum + ",");
                    foreach (CatchmentIndex catchmentIndex in r.CatchmentAggregation.Catchments)
                    {
                        sb.Append(catchTable.Records[catchmentIndex.Index].AreaLand + ",");
                    }
                    string row = sb.ToString();
                    // Drops the trailing comma; every row ends in one because at least the seed
                    // catchment's area is appended. Example: "R1,PB_101,500,200," becomes
                    // "R1,PB_101,500,200".
                    row = row.Substring(0, row.Length - 1);
                    localTextWriter.WriteLine(row);
                }
            }
            localTextWriter.Close();

            // water
            localTextWriter =
                new StreamWriter(new FileStream(filePrefix + "_ROW_AREAWATER.csv", FileMode.Create, FileAccess.ReadWrite));
            // The water file uses the same layout, with AreaWater.
            header =
                "Name, PBx, Seed area water, 2nd catchment area water, 3rd catchment area water, ...";
            localTextWriter.WriteLine(header);
            foreach (BuilderOutput r in builderOutputs)
            {
                // handle errors...
                if (r.CatchmentAggregation != null)
                {
                    StringBuilder sb = new StringBuilder();
                    CatchmentIndex seed = r.CatchmentAggregation.Catchments[0];
                    sb.Append(r.SeedName + ",PB_" + catchTable.Records[seed.Index].Catchnum + ",");
                    foreach (CatchmentIndex catchmentIndex in r.CatchmentAggregation.Catchments)
                    {
                        sb.Append(catchTable.Records[catchmentIndex.Index].AreaWater + ",");
                    }
                    string row = sb.ToString();
                    row = row.Substring(0, row.Length - 1);
                    localTextWriter.WriteLine(row);
                }
            }
            localTextWriter.Close();
        }

        #region ErrorsAndParameters
        /// <summary>
        /// Validates the inputs before any loading. The three input files and the output directory
        /// must exist. When constructing benchmarks, every comma-separated threshold must be
        /// numeric and within 0-1. The multiplier must always be numeric.
        /// </summary>
        private bool CheckParameters()
        {
            // The checks stop at the first failure, which is the only one reported through
            // ParameterError.
            if (!File.Exists(BuilderParameters.SeedFilename))
            {
                OnParameterError("Seed file does not exist!\n" + BuilderParameters.SeedFilename);
                return false;
            }
            if (!File.Exists(BuilderParameters.PATFilename))
            {
                OnParameterError("PAT file does not exist!\n" + BuilderParameters.PATFilename);
                return false;
            }
            if (!File.Exists(BuilderParameters.NbrFilename))
            {
                OnParameterError("Neighbour file does not exist!\n" + BuilderParameters.NbrFilename);
                return false;
            }
            if (BuilderParameters.ConstructBenchmarks)
            {
                // Empty entries are kept, so a trailing comma produces an empty token that is
                // checked like any other.
                string[] inputs = BuilderParameters.RunIntactnessThreshold.Split(new[] { "," }, StringSplitOptions.None);
                foreach (string s in inputs)
                {
                    if (!Numeric.IsNumeric(s))
                    {
                        OnParameterError("Intactness Threshold must be a number! - " + s);
                        return false;
                    }
                }
                // The range check runs only after every token has passed the numeric check, so
                // "0.5,x,2" reports x rather than 2.
                foreach (string s in inputs)
                {
                    // Both ends are inclusive: 0 and 1 pass, 1.01 fails.
                    if (Convert.ToDouble(s) < 0 || Convert.ToDouble(s) > 1)
                    {
                        OnParameterError("Intactness Threshold must be in the range 0-1! - " + s);
                        return false;
                    }
                }
            }
            if (!Numeric.IsNumeric(BuilderParameters.RunAreaTargetMultiplier))
            {
                OnParameterError("Area Target Multiplier must be a number! - " + BuilderParameters.RunAreaTargetMultiplier);
                return false;
            }
            if (!Directory.Exists(BuilderParameters.OutputDirectory))
            {
                OnParameterError("Output directory does not exist!\n" + BuilderParameters.OutputDirectory);
                return false;
            }
            return true;
        }
        #endregion

        #region EventTriggers
        /// <summary>
        /// Each On method raises its event on the calling thread. When called from DoWork, that is
        /// a worker thread, so subscribers can run off the thread that started the run.
        /// </summary>
        protected virtual void OnProcessorStatusChanged(string text)
        {
            ProcessorStatusChanged(this, new StatusEventArgs(text));
        }

        /// <summary>
        /// Carries _seedRunCount in the sequential builders and _completedCount in the worker
        /// paths.
        /// </summary>
        protected virtual void OnProcessorProgressChanged(int value)
        {
            ProcessorProgressChanged(this, new ProgressEventArgs(value));
        }

        /// <summary>
        /// Called from completion handlers under the lock, and from SeedReserve_DoWork without it.
        /// </summary>
        protected virtual void OnProcessorError(string text)
        {
            ProcessorError(this, new StatusEventArgs(text));
        }

        protected virtual void OnProcessorSavingOutput(string text)
        {
            ProcessorSavingOutput(this, new StatusEventArgs(text));
        }
        /// <summary>
        /// Raised only from PostRun, after both save methods have returned.
        /// </summary>
        protected virtual void OnProcessorFinished()
        {
            ProcessorFinished(this, new EventArgs());
        }

        /// <summary>
        /// Raised only from PostRun, when IsRunning is already false.
        /// </summary>
        protected virtual void OnProcessorCancelled()
        {
            ProcessorCancelled(this, new EventArgs());
        }

        /// <summary>
        /// Raised once per run, with the number of seed records.
        /// </summary>
        protected virtual void OnSeedFileLoaded(int lines)
        {
            SeedFileLoaded(this, new FileLoadedEventArgs(lines));
        }

        /// <summary>
        /// Raised by CheckParameters, which then returns false so no data is loaded.
        /// </summary>
        protected virtual void OnParameterError(string text)
        {
            ParameterError(this, new StatusEventArgs(text));
        }

        /// <summary>
        /// Raised by LoadData and by the seed table loaders, each of which clears IsRunning first.
        /// </summary>
        protected virtual void OnLoadDataError(string text)
        {
            LoadDataError(this, new StatusEventArgs(text));
        }
    #endregion
        
    /// <summary>
    /// Result of LoadData; only Success lets RunBuilderProcessor go on to the seed builders.
    /// </summary>
    private enum LoadDataReturnTypes
        {
            Error = 0,
            Success = 1,
            Cancelled = 2
        }
    }
}
