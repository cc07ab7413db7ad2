/*
 * Chooses between the Windows Forms interface and three console modes according to the size and
 * content of the command line. Arguments are read by position: index 0 is the executable path,
 * index 1 names the processor, and each mode walks a running index through the rest, checking only
 * the values it must branch on. The builder and handler modes wire a command-line view, a service
 * and a presenter together and start a run. The builder and combine-ranker modes then poll until
 * their work reports completion. Bad arguments are reported on the console and end the run without
 * an exception.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using BenchmarkBuilder.Builder;
using BenchmarkBuilder.Handler;
using BenchmarkBuilder.UserInterface.Builder;
using BenchmarkBuilder.UserInterface.Handler;
using BenchmarkBuilder.CombineRanker;
using Quamezo.Utilities;

namespace BenchmarkBuilder
{
    internal static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread()]
        private static void Main()
        {
            // GetCommandLineArgs includes the executable path at index 0, so a bare launch gives a
            // length of 1.
            string[] cmdLine = Environment.GetCommandLineArgs();
            // With no entries at all, nothing happens and the program exits.
            if (cmdLine.Length == 0)
            {
            }
            else if (cmdLine.Length <= 2)
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                // The form is given its presenter before Application.Run starts the message loop,
                // and Application.Run blocks until the form closes.
                MainForm mainForm = new MainForm();
                BuilderService bldrService = new BuilderService();
                BuilderPresenter presenter = new BuilderPresenter(mainForm, bldrService);
                mainForm.Initialize(presenter);

                Application.Run(mainForm);
            }
            else
            {
                CommandLine(cmdLine);
            }
        }

        /// <summary>
        /// When user starts this application with commandline based options, those options are detected, ripped apart, structured, and
        /// transmitted to the Builder or Handler based on user input.
        /// </summary>
        /// <param name="cmdArgs"></param>
        /// <remarks></remarks>
        static void CommandLine(string[] cmdArgs)
        {
            // The processor name is lowered before matching, so it is case-insensitive; any other
            // name only prints a message.
            if (cmdArgs[1].ToLower() == "builder")
            {
                BuilderCommandLine(cmdArgs);
            }
            else if (cmdArgs[1].ToLower() == "handler")
            {
                HandlerCommandLine(cmdArgs);
            }
            else if (cmdArgs[1].ToLower() == "combineranker")
            {
                CombineRankerFilesCommandLine(cmdArgs);
            }
            else
            {
                Console.WriteLine("Unknown processor type - " + cmdArgs[1]);
            }
        }

        /// <summary>
        /// The builder specific commandline options and processing.
        /// </summary>
        /// <param name="cmdArgs"></param>
        /// <remarks></remarks>
        private static void BuilderCommandLine(string[] cmdArgs)
        {
            // Starts at 1 so that each pre-increment reads the next slot; the first value read is
            // index 2.
            int nextArg = 1;
            BuilderCommandLine cmdLine = new BuilderCommandLine();
            BuilderParameter bldrParam = new BuilderParameter();

            // The complete argument count is checked only after the seed type at index 4 is read,
            // because reserve seeds take one more value.
            if (cmdArgs.Length >= 3)
            {
                // Number of worker threads and output directory
                cmdLine.NumberOfBackgroundWorkers = Convert.ToInt32(cmdArgs[++nextArg]);
                cmdLine.OutputDirectory = cmdArgs[++nextArg];

                // =============================================================================================================
                //
                // Seed Selection arguments - one of these:
                //      1) Catchment Seed
                //      seed type, catchment seed table filename, catchment seed table name, field name that contains catchment numbers, area target field, area target type
                //      2) Reserve Seed
                //      seed type, reserve seed table filename, reserve seed table name, field name that contains reserve names, field name that contains catchment numbers, area target field, area target type
                //

                nextArg++;
                if (cmdArgs[nextArg].ToLower() == "catchment")
                {
                    // A catchment run ends at index 35: seed fields at 5 to 9, run options at 10
                    // to 16, fifteen PAT values at 17 to 31 and four neighbour values at 32 to 35,
                    // so 36 entries are needed.
                    if (cmdArgs.Length < 36)
                    {
                        Console.WriteLine("Not enough arguments.");
                        return;
                    }
                    cmdLine.SeedType = SeedTypes.Catchment;
                }
                else if (cmdArgs[nextArg].ToLower() == "reserve")
                {
                    // The reserve name header shifts every later value up by one, so the last
                    // neighbour value sits at index 36 and 37 entries are needed.
                    if (cmdArgs.Length < 37)
                    {
                        Console.WriteLine("Not enough arguments.");
                        return;
                    }
                    cmdLine.SeedType = SeedTypes.Reserve;
                }
                else
                {
                    // The seed type is lowered before comparison, so Catchment and RESERVE are
                    // also accepted.
                    Console.WriteLine("Unknown seed type - " + cmdArgs[nextArg]);
                    return;
                }
                // The seed file and table name follow the seed type, at indices 5 and 6.
                cmdLine.SeedFilename = cmdArgs[++nextArg];
                cmdLine.SeedTable = cmdArgs[++nextArg];
                
                // Reserve seed tables have a reserve name column
                if (cmdLine.SeedType == SeedTypes.Reserve)
                {
                    cmdLine.SeedReserveNameHeader = cmdArgs[++nextArg];
                }
                // The catchment-number and area-target headers come next, at 7 and 8 for catchment
                // seeds or at 8 and 9 for reserve seeds.
                cmdLine.SeedCatchnumHeader = cmdArgs[++nextArg];
                // Area Target
                cmdLine.SeedAreaTargetHeader = cmdArgs[++nextArg];
                nextArg++;
                // The area target type is matched case-insensitively against land, water and
                // landwater.
                if (cmdArgs[nextArg].ToLower() == "land")
                {
                    cmdLine.SeedAreaTargetType = AreaTargetType.Land;
                }
                else if (cmdArgs[nextArg].ToLower() == "water")
                {
                    cmdLine.SeedAreaTargetType = AreaTargetType.Water;
                }
                else if (cmdArgs[nextArg].ToLower() == "landwater")
                {
                    cmdLine.SeedAreaTargetType = AreaTargetType.LandWater;
                }
                else
                {
                    Console.WriteLine("Unknown Area Target Type - " + cmdArgs[nextArg]);
                    return;
                }

                // =============================================================================================================
                //
                // Run arguments
                //
                nextArg++;
                // Boolean switches accept only the literal strings 0 and 1; any other value prints
                // which argument was wrong and stops before anything runs.
                if (cmdArgs[nextArg].ToLower() == "0")
                {
                    cmdLine.RunConstructBenchmarks = false;
                }
                else if (cmdArgs[nextArg].ToLower() == "1")
                {
                    cmdLine.RunConstructBenchmarks = true;
                }
                else
                {
                    Console.WriteLine("Construct Benchmarks argument incorrect - " + cmdArgs[nextArg]);
                    return;
                }

                // The intactness threshold and the area target multiplier are passed on as raw
                // strings; no parsing happens here.
                cmdLine.RunIntactnessThreshold = cmdArgs[++nextArg];

                // Area Target Multiplier
                cmdLine.RunAreaTargetMultiplier = cmdArgs[++nextArg];

                // Handle isolated catchments
                nextArg++;
                if (cmdArgs[nextArg].ToLower() == "0")
                {
                    cmdLine.RunHandleIsolatedCatchments = false;
                }
                else if (cmdArgs[nextArg].ToLower() == "1")
                {
                    cmdLine.RunHandleIsolatedCatchments = true;
                }
                else
                {
                    Console.WriteLine("Handle isolated catchments argument incorrect - " + cmdArgs[nextArg]);
                    return;
                }

                //Output upstream catchments
                nextArg++;
                if (cmdArgs[nextArg].ToLower() == "0")
                {
                    cmdLine.RunOutputUpstreamCatchments = false;
                }
                else if (cmdArgs[nextArg].ToLower() == "1")
                {
                    cmdLine.RunOutputUpstreamCatchments = true;
                }
                else
                {
                    Console.WriteLine("Output Upstream Catchments argument incorrect - " + cmdArgs[nextArg]);
                    return;
                }

                //Output downstream catchments
                nextArg++;
                if (cmdArgs[nextArg].ToLower() == "0")
                {
                    cmdLine.RunOutputDownstreamCatchments = false;
                }
                else if (cmdArgs[nextArg].ToLower() == "1")
                {
                    cmdLine.RunOutputDownstreamCatchments = true;
                }
                else
                {
                    Console.WriteLine("Output Downstream Catchments argument incorrect - " + cmdArgs[nextArg]);
                    return;
                }

                //Output Hydrology Metrics
                nextArg++;
                if (cmdArgs[nextArg].ToLower() == "0")
                {
                    cmdLine.RunOutputHydrologyMetrics = false;
                }
                else if (cmdArgs[nextArg].ToLower() == "1")
                {
                    cmdLine.RunOutputHydrologyMetrics = true;
                }
                else
                {
                    Console.WriteLine("Output Hydrology Metrics argument incorrect - " + cmdArgs[nextArg]);
                    return;
                }

                // =============================================================================================================
                //
                // PAT tables
                cmdLine.PATFilename = cmdArgs[++nextArg];
                cmdLine.PATTable = cmdArgs[++nextArg];
                cmdLine.PATAreaLandHeader = cmdArgs[++nextArg];
                cmdLine.PATAreaWaterHeader = cmdArgs[++nextArg];
                cmdLine.PATUIdHeader = cmdArgs[++nextArg];
                cmdLine.PATCatchnumHeader = cmdArgs[++nextArg];
                cmdLine.PATSubSubCodeHeader = cmdArgs[++nextArg];
                cmdLine.PATBasinHeader = cmdArgs[++nextArg];
                cmdLine.PATOrder1Header = cmdArgs[++nextArg];
                cmdLine.PATOrder2Header = cmdArgs[++nextArg];
                cmdLine.PATOrder3Header = cmdArgs[++nextArg];
                cmdLine.PATStreamLengthHeader = cmdArgs[++nextArg];
                cmdLine.PATIntactnessHeader = cmdArgs[++nextArg];
                cmdLine.PATZoneHeader = cmdArgs[++nextArg];
                cmdLine.PATIsolatedHeader = cmdArgs[++nextArg];

                // Neighbour table
                cmdLine.NbrFilename = cmdArgs[++nextArg];
                cmdLine.NbrTable = cmdArgs[++nextArg];
                cmdLine.NbrCatchnumHeader = cmdArgs[++nextArg];
                cmdLine.NbrNeighbourHeader = cmdArgs[++nextArg];

                BuilderService bldrService = new BuilderService();
                // The presenter is built around the command-line view instead of a form. The view
                // is then given the presenter and the service its parameters, and only after that
                // is the run started.
                BuilderPresenter presenter = new BuilderPresenter(cmdLine, bldrService);
                cmdLine.Initialize(presenter);
                bldrService.BuilderParameters = bldrParam;
                presenter.RunBuilder();

                // A half-second poll of InterfaceEnabled keeps this method from returning until
                // the view reports its interface enabled.
                while (cmdLine.InterfaceEnabled == false)
                {
                    Thread.Sleep(500);
                }
            }
            else
            {
                Console.WriteLine("Not enough arguments.");
            }

        }

        /// <summary>
        /// The handler specific commandline options and processing.
        /// </summary>
        /// <param name="cmdArgs"></param>
        /// <remarks></remarks>
        static void HandlerCommandLine(string[] cmdArgs)
        {

            // The usage lists eleven values, which together with the executable path and the word
            // handler make the thirteen entries required below.
            string usage = "Usage: " + Path.GetFileName(Application.ExecutablePath) +
                        " handler <builder output file> <builder output area land file> <builder output area water file> <builder upstream file> <builder downstream file> <benchmark level intactness> <area target proportion> <benchmark identifier> <summary enabled> <summary intactness values> <summary area target proportions>";

            if (cmdArgs.Length == 13)
            {
                int nextArg = 1;
                HandlerCommandline cmdLine = new HandlerCommandline();
                HandlerParameter hndlrParam = new HandlerParameter();

                // Values go straight into HandlerParameter as strings, taking indices 2 through 12
                // in the order shown in the usage text.
                hndlrParam.BuilderOutputFilename = cmdArgs[++nextArg];
                hndlrParam.BuilderOutputAreaLandFilename = cmdArgs[++nextArg];
                hndlrParam.BuilderOutputAreaWaterFilename = cmdArgs[++nextArg];
                hndlrParam.BuilderUpstreamFilename = cmdArgs[++nextArg];
                hndlrParam.BuilderDownstreamFilename = cmdArgs[++nextArg];
                hndlrParam.BenchmarkLevelIntactness = cmdArgs[++nextArg];
                hndlrParam.AreaTargetProportion = cmdArgs[++nextArg];
                hndlrParam.BenchmarkIdentifier = cmdArgs[++nextArg];
                string sumEnabled = cmdArgs[++nextArg];
                // Summary enabled must be exactly 0 or 1; anything else prints the usage and
                // stops.
                if (sumEnabled == "0")
                {
                    hndlrParam.SummaryEnabled = false;
                }
                else if (sumEnabled == "1")
                {
                    hndlrParam.SummaryEnabled = true;
                }
                else
                {
                    Console.WriteLine(usage);
                    return;
                }
                hndlrParam.SummaryIntactnessValues = cmdArgs[++nextArg];
                hndlrParam.SummaryAreaTargetProportions = cmdArgs[++nextArg];

                // Model initialization
                HandlerService hndlrService = new HandlerService(hndlrParam);
                // Presenter initialization
                HandlerPresenter presenter = new HandlerPresenter(cmdLine, hndlrService);
                // The view receives the presenter first, then presenter.Initialize hooks up
                // events, and only then does RunHandler start; unlike the builder path, no wait
                // loop follows.
                cmdLine.Initialize(presenter);
                // Presenter event hook-ups
                presenter.Initialize();
                // Run the Handler process
                presenter.RunHandler();
            }
            else
            {
                Console.WriteLine(usage);
            }
        }

        /// <summary>
        /// The Combine Ranker specific commandline options and processing.
        /// </summary>
        /// <param name="cmdArgs"></param>
        /// <remarks></remarks>
        static void CombineRankerFilesCommandLine(string[] cmdArgs)
        {
            // Combine Ranker 
            string usage = "Usage: " + Path.GetFileName(Application.ExecutablePath) +
                        " <ranker file1,ranker file2, etc> <Percent Duplication for Removal> <ByCount|ByArea <LandWater|Land|Water> <catchment attribute table <catchnum field> <area land field> <area water field>>> <output filename>";

            // Six entries is the ByCount minimum: path, mode, ranker list, threshold, method, and
            // the output file at index 5.
            int nextarg = 1;
            if (cmdArgs.Length < 6)
            {
                Console.WriteLine(usage);
                return;
            }

            // Ranker input files list
            string[] rankerFiles = cmdArgs[++nextarg].Split(new string[] { "," }, StringSplitOptions.None);

            // Sanity check list of ranker files
            List<string> rankerFileList = new List<string>();
            // Names that are invalid or do not exist are dropped silently, so a list such as
            // a,b,,c can still pass if a, b and c exist, because File.Exists is false for the
            // empty part.
            foreach (string ranker in rankerFiles)
            {
                if (FileUtils.IsValidFilename(ranker) && File.Exists(ranker))
                {
                    rankerFileList.Add(ranker);
                }
            }
            // At least two usable files must survive the filter, however many were listed.
            if (rankerFileList.Count < 2)
            {
                Console.WriteLine("Two or more ranker files required!");
                return;
            }

            // Percent of duplication for identifying catchments for removal
            string duplicationThreshold = cmdArgs[++nextarg];
            double removalThreshold = 0;
            if (Numeric.IsNumeric(duplicationThreshold))
            {
                removalThreshold = Convert.ToDouble(duplicationThreshold);
            }
            else
            {
                Console.WriteLine("Removal percentage must be a number!");
                return;
            }

            // Overlap method, ByArea or ByCount
            string overlapTypeArgument = cmdArgs[++nextarg];
            // LandWater is the default, and it is the value passed on when ByCount is chosen,
            // since no area type is read in that case.
            AreaType areaTypeSelected = AreaType.LandWaterAreaType;
            string catchmentAttributeFile = null;
            string fieldCatchnum = null;
            string fieldLandArea = null;
            string fieldWaterArea = null;
            OverlapType overlapType;
            // ByArea needs five more values (area type, attribute file and three field names),
            // which pushes the output filename to index 10 and the minimum length to 11.
            if (overlapTypeArgument.Equals("ByArea", StringComparison.OrdinalIgnoreCase))
            {
                overlapType = OverlapType.ByArea;

                // Area determination, Land-near stream area, water-near stream area, Land+Water-near stream area
                if (cmdArgs.Length >= 11)
                {
                    string areaType = cmdArgs[++nextarg];
                    if (areaType.Equals("LandWater", StringComparison.OrdinalIgnoreCase))
                    {
                        areaTypeSelected = AreaType.LandWaterAreaType;
                    }
                    else if (areaType.Equals("Land", StringComparison.OrdinalIgnoreCase))
                    {
                        areaTypeSelected = AreaType.LandAreaType;
                    }
                    else if (areaType.Equals("Water", StringComparison.OrdinalIgnoreCase))
                    {
                        areaTypeSelected = AreaType.WaterAreaType;
                    }
                    else
                    {
                        Console.WriteLine("Unknown area type! - " + areaType);
                        return;
                    }

                    // Catchment Attribute Table selection
                    catchmentAttributeFile = cmdArgs[++nextarg];
                    // Only the attribute file's existence is checked; its field names are passed
                    // on unverified.
                    if (!File.Exists(catchmentAttributeFile))
                    {
                        Console.WriteLine(catchmentAttributeFile + " does not exist.");
                        return;
                    }

                    fieldCatchnum = cmdArgs[++nextarg];
                    fieldLandArea = cmdArgs[++nextarg];
                    fieldWaterArea = cmdArgs[++nextarg];
                }
                else
                {
                    Console.WriteLine(usage);
                    return;
                }

            }
            else if (overlapTypeArgument.Equals("ByCount", StringComparison.OrdinalIgnoreCase))
            {
                overlapType = OverlapType.ByCount;
            }
            else
            {
                Console.WriteLine("Unknown removal method! - " + overlapTypeArgument);
                return;
            }

            // Output filename
            string outputFile = cmdArgs[++nextarg];
            // The output must be a valid name and must not already exist, so a run never
            // overwrites an earlier result.
            if (FileUtils.IsValidFilename(outputFile))
            {
                if (File.Exists(outputFile))
                {
                    Console.WriteLine(outputFile + " exists already!");
                    return;
                }
            }
            else
            {
                Console.WriteLine("Output filename is not valid:\n" + outputFile);
                return;
            }

            // Create CatchmentAttributeTable object if applicable
            CatchmentAttributeTable catchmentAttributesTable = null;
            // The table is only built for ByArea; ByCount passes null to the processor.
            if (overlapTypeArgument.Equals("ByArea", StringComparison.OrdinalIgnoreCase))
            {
                catchmentAttributesTable = new CatchmentAttributeTable(catchmentAttributeFile, fieldLandArea, fieldWaterArea, fieldCatchnum);
            }

            // Number of workers
            CPUInformation cpuInfo = new CPUInformation();
            cpuInfo.GetCPUCount();
            int workerCount;
            // A reported core count of zero falls back to a single worker.
            if (cpuInfo.ProcessorCoreCount != 0)
            {
                workerCount = cpuInfo.ProcessorCoreCount;
            }
            else
            {
                workerCount = 1;
            }

            // Run!
            CombineRankerProcessor combineRkr = new CombineRankerProcessor();
            string error = null;
            // The handler keeps the Status of the latest Error event, overwriting any earlier one.
            combineRkr.Error += (sender, e) => error = e.Status;
            combineRkr.Process(rankerFileList, catchmentAttributesTable, removalThreshold, overlapType,
                                           areaTypeSelected, outputFile, workerCount);
            // Polls IsRunning every 100 ms so that StartTime and EndTime are read only after the
            // run stops.
            while (combineRkr.IsRunning)
            {
                Thread.Sleep(100);
            }

            TimeSpan t = combineRkr.EndTime.Subtract(combineRkr.StartTime);
            // Hours come from TotalHours, so long runs do not wrap at a day: 1 day, 2 h, 5 min and
            // 9 s gives 26:05:09.
            string sTime = ((int)t.TotalHours).ToString("00") + ":" + t.Minutes.ToString("00") + ":" + t.Seconds.ToString("00");
            // Concatenation binds tighter than ??, so the error text is printed alone when an
            // error was raised; otherwise Finished is printed with the elapsed time.
            Console.WriteLine(error ?? "Finished: " + sTime);
        }
    }
}
