/*
 * Combines several ranker CSV files into one output file in two steps. Process reads and validates
 * every file on the caller's thread and can fill catchment areas from a table. It then hands the
 * files to a RankerFileDuplicateRemover on a new thread; step one removes overlapping lines within
 * each file. That remover's Finished event starts a second thread, which merges the other files
 * into the first and drops lines that overlap an existing line enough. Both steps share work
 * between background workers through a locked cursor and block on an AutoResetEvent until the last
 * worker completes, and results reach subscribers through events raised from those threads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Quamezo.Utilities;
using BenchmarkBuilder.Controls;
using BenchmarkBuilder.EventArguments;

namespace BenchmarkBuilder.CombineRanker
{
    internal class CombineRankerProcessor
    {
        public event EventHandler<ProgressEventArgs> ProgressChanged = delegate { };
        public event EventHandler<ProgressEventArgs> SecondaryProgressChanged = delegate { };
        public event EventHandler<StatusEventArgs> StatusChanged = delegate { };
        public event EventHandler<StatusEventArgs> Error = delegate { };
        public event EventHandler<EventArgs> Cancelled = delegate { };
        public event EventHandler<EventArgs> Finished = delegate { };

        /// <summary>
        /// Set by OutputDuplicateIDs after a combine that was not cancelled: true when two or more
        /// output lines share a name. DuplicateIDCount gives the number of distinct repeated names.
        /// </summary>
        public bool HasDuplicateIDs { get; private set; }
        public int DuplicateIDCount { get; private set; }

        /// <summary>
        /// StartTime is set when Process begins; EndTime equals it until the combined output has
        /// been written.
        /// </summary>
        public DateTime StartTime { get; private set; }
        public DateTime EndTime { get; private set; }
        public bool IsRunning { get; private set; }
        public bool IsCancelled { get; private set; }

        /// <summary>
        /// Step-one helper, created anew by each Process call and kept so Cancel can forward to it.
        /// </summary>
        private RankerFileDuplicateRemover _fileDuplicateRemover;

        /// <summary>
        /// The read files, in the order of the filenames; index 0 becomes the primary file that the
        /// others are merged into.
        /// </summary>
        private List<RankerFile> _rankerFiles;
        private List<String> _rankerFilenames;
        private double _overlapPercent;
        private OverlapType _overlapType;
        private AreaType _areaType;
        private String _outputFilename;

        /// <summary>
        /// Workers of the current step-two pass, rebuilt for each secondary file; the completion
        /// handler scans this list to see whether all are done.
        /// </summary>
        private List<ExtendedBackgroundWorker> _backgroundWorkerList;
        private int _numberOfBackgroundWorkers;

        /// <summary>
        /// Signalled by the last worker to complete a pass; recreated for each secondary file
        /// before its workers start.
        /// </summary>
        private AutoResetEvent _completedAutoResetEvent;
        /// <summary>
        /// Guards the line cursor, the duplicate index list and the IsCompleted checks; a new
        /// object is made for each pass.
        /// </summary>
        private Object _lock;

        /// <summary>
        /// Step two keeps the primary file's lines and appends what survives of each secondary
        /// file, so the primary grows as the merge goes on.
        /// </summary>
        private RankerFile _primaryRankerFile;
        private List<RankerFile> _secondaryRankerFiles;

        /// <summary>
        /// Shared cursor over the file being merged: workers take its lines one at a time through
        /// GetNextCurrentRankerLine.
        /// </summary>
        private RankerFile _currentRankerFile;
        private int _currentRankerLineIndex;

        /// <summary>
        /// Positions, in the secondary file as it was before removal, of lines found to overlap a
        /// primary line; workers fill it under _lock.
        /// </summary>
        private List<int> _currentDuplicateLineIndexes;

        /// <summary>
        /// Returns straight after starting the worker thread, so Finished, Cancelled or Error
        /// arrives later on another thread. When a file fails to read, Error is raised, IsRunning is
        /// cleared and nothing else starts.
        /// </summary>
        public void Process(List<String> rankerFilenames, CatchmentAttributeTable cat, double overlapPercent, OverlapType overlapType, AreaType areaType, String outputFilename, int numWorkers)
        {
            this.IsRunning = true;
            this.IsCancelled = false;
            _rankerFilenames = rankerFilenames;
            _overlapPercent = overlapPercent;
            _overlapType = overlapType;
            _areaType = areaType;
            _outputFilename = outputFilename;
            _numberOfBackgroundWorkers = numWorkers;

            this.StartTime = DateTime.Now;
            this.EndTime = StartTime;

            // Stays null without a table, which leaves every catchment area at 0.
            CatchmentAreaTable catchAreaTable = null;
            if (cat != null)
            {
                // A wrong field name or a bad value in the table is reported like an invalid
                // ranker file, before anything starts.
                try
                {
                    catchAreaTable = new CatchmentAreaTable(cat.Filename, Path.GetFileNameWithoutExtension(cat.Filename), cat.AreaLandFieldName, cat.AreaWaterFieldName, cat.CatchnumFieldName);
                }
                catch (Exception err)
                {
                    this.IsRunning = false;
                    OnError(new StatusEventArgs(err.Message));
                    return;
                }
            }

            // Files are read one by one. The first file that cannot be parsed stops the run, and
            // files already read are discarded.
            List<RankerFile> rankerFiles = new List<RankerFile>();
            for (int i = 0; i < _rankerFilenames.Count; i++)
            {
                RankerFile rankerFile = ReadRankerFile(_rankerFilenames[i]);
                if (rankerFile == null)
                {
                    StatusEventArgs seArgs = new StatusEventArgs("Invalid ranker file!\n" + _rankerFilenames[i]);
                    this.IsRunning = false;
                    OnError(seArgs);
                    return;
                }

                // Areas are filled before step one starts, so both steps see them.
                if (catchAreaTable != null)
                {
                    AddCatchmentArea(rankerFile, catchAreaTable);
                }

                rankerFiles.Add(rankerFile);
            }
            _rankerFiles = rankerFiles;

            // The remover works on the same RankerFile objects and removes lines in place, so
            // _rankerFiles already holds its results when Finished arrives.
            _fileDuplicateRemover = new RankerFileDuplicateRemover(rankerFiles, overlapPercent, overlapType, areaType, _numberOfBackgroundWorkers);
            _fileDuplicateRemover.ProgressChanged += new EventHandler<ProgressEventArgs>(RankerFileDuplicateRemover_ProgressChanged);
            _fileDuplicateRemover.Cancelled += new EventHandler<EventArgs>(RankerFileDuplicateRemover_Cancelled);
            _fileDuplicateRemover.Finished += new EventHandler<EventArgs>(RankerFileDuplicateRemover_Finished);

            // Step one runs on its own thread because RemoveDuplicates blocks until all its
            // workers have completed.
            System.Threading.Thread workerThread =
                new System.Threading.Thread(delegate() { _fileDuplicateRemover.RemoveDuplicates(); });
            workerThread.Start();

            // Main progress counts steps: 1 here, and 2 when step two starts.
            ProgressEventArgs peArgs = new ProgressEventArgs(1);
            OnProgressChanged(peArgs);

            StatusEventArgs seArgs2 = new StatusEventArgs("Step 1: Removing duplicates from ranker files...");
            OnStatusChanged(seArgs2);
        }

        private void FileDuplicateRemover_StatusChanged(object sender, StatusEventArgs e)
        {
            OnStatusChanged(e);
        }

        /// <summary>
        /// Step-one progress, the number of files handed to workers so far, is passed on as
        /// secondary progress.
        /// </summary>
        private void RankerFileDuplicateRemover_ProgressChanged(object sender, ProgressEventArgs e)
        {
            OnSecondaryProgressChanged(e);
        }

        /// <summary>
        /// Step one stopped early and step two is never started, so IsRunning is cleared here.
        /// </summary>
        private void RankerFileDuplicateRemover_Cancelled(object sender, EventArgs e)
        {
            this.IsRunning = false;
            OnCancelled(new EventArgs());
        }

        /// <summary>
        /// Runs on the step-one thread once every file has been deduplicated. It splits off the
        /// first file as primary and starts step two on another thread.
        /// </summary>
        private void RankerFileDuplicateRemover_Finished(object sender, EventArgs e)
        {
            ProgressEventArgs peArgs = new ProgressEventArgs(2);
            OnProgressChanged(peArgs);

            StatusEventArgs seArgs = new StatusEventArgs("Step 2: Combining Ranker files...");
            OnStatusChanged(seArgs);

            // Process needs at least one filename for this index to exist. The first file's lines
            // are the ones kept when a later file overlaps them.
            _primaryRankerFile = _rankerFiles[0];
            _secondaryRankerFiles = new List<RankerFile>();
            for (int i = 1; i < _rankerFiles.Count; i++)
            {
                _secondaryRankerFiles.Add(_rankerFiles[i]);
            }

            Thread workerThread = new Thread(delegate () { RemoveDuplicates(); });
            workerThread.Start();
        }

        /// <summary>
        /// Merges each secondary file in turn. Workers compare its lines against all primary lines,
        /// then the overlapping lines are removed and the rest are appended to the primary.
        /// Appended lines join the primary, so a later file is also checked against lines taken
        /// from earlier secondary files. Output is written and Finished raised only if no cancel
        /// was requested. IsRunning is cleared last in either case.
        /// </summary>
        public void RemoveDuplicates()
        {
            DateTime startTime = DateTime.Now;

            for (int i = 0; i < _secondaryRankerFiles.Count; i++)
            {
                // Secondary progress numbers files counting the primary as 1, so with three files
                // this reports 2 and then 3.
                ProgressEventArgs peArgs = new ProgressEventArgs(i + 2);
                OnSecondaryProgressChanged(peArgs);

                // Created before the workers start, so a Set from a fast last worker stays
                // signalled until WaitOne.
                _completedAutoResetEvent = new AutoResetEvent(false);

                _currentRankerFile = _secondaryRankerFiles[i];
                _currentRankerLineIndex = 0;

                _currentDuplicateLineIndexes = new List<int>();

                DoCombineBackgroundWorkers();

                // Blocks until the last worker's completion handler signals, so the primary list
                // is not changed while workers read it. The signal comes from a completing worker,
                // so numWorkers must be at least one.
                _completedAutoResetEvent.WaitOne();

                // A cancelled pass leaves this secondary file unmerged and skips the remaining
                // ones.
                if (this.IsCancelled == true)
                {
                    break;
                }

                // Workers record indexes in any order, hence the sort. Removal then goes from the
                // highest index down, so lower indexes still name the same lines; for example,
                // {4,1} sorts to {1,4}, and 4 is removed before 1.
                _currentDuplicateLineIndexes.Sort();
                for (int j = _currentDuplicateLineIndexes.Count - 1; j >= 0; j--)
                {
                    _currentRankerFile.Lines.RemoveAt(_currentDuplicateLineIndexes[j]);
                }
                // Surviving lines keep the Index stamped during this pass. After this they are
                // only read, as part of the primary.
                _primaryRankerFile.Lines.AddRange(_currentRankerFile.Lines);
            }

            if (this.IsCancelled == false)
            {
                OutputRankerFile(_primaryRankerFile, _outputFilename);
                OutputDuplicateIDs(_primaryRankerFile, _outputFilename);

                DateTime endTime = DateTime.Now;
                TimeSpan timeTaken = endTime.Subtract(startTime);

                this.EndTime = DateTime.Now;

                EventArgs eArgs = new EventArgs();
                OnFinished(eArgs);
            }
            else
            {
                OnCancelled(new EventArgs());
            }

            this.IsRunning = false;
        }

        /// <summary>
        /// Starts _numberOfBackgroundWorkers workers that all pull from the same line cursor. Each
        /// worker stops when the cursor runs out, so how many lines a worker handles depends on
        /// timing.
        /// </summary>
        private void DoCombineBackgroundWorkers()
        {
            // A fresh lock per pass is fine here, because the caller waited for every worker of
            // the previous pass.
            _lock = new Object();

            _backgroundWorkerList = new List<ExtendedBackgroundWorker>();

            for (int i = 0; i < _numberOfBackgroundWorkers; i++)
            {
                ExtendedBackgroundWorker bw = new ExtendedBackgroundWorker();
                bw.Index = i;
                bw.DoWork -= new System.ComponentModel.DoWorkEventHandler(CombineWorker_DoWork);
                bw.DoWork += new System.ComponentModel.DoWorkEventHandler(CombineWorker_DoWork);
                bw.RunWorkerCompleted -= new System.ComponentModel.RunWorkerCompletedEventHandler(CombineWorker_RunWorkerCompleted);
                bw.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(CombineWorker_RunWorkerCompleted);
                // IsCompleted starts false so the completion scan waits for every worker in this
                // list.
                bw.IsCompleted = false;
                bw.StartTime = DateTime.Now;

                _backgroundWorkerList.Add(bw);
            }

            // All workers are listed before any starts, so a worker that completes early still
            // scans the full list.
            for (int i = 0; i < _numberOfBackgroundWorkers; i++)
            {
                CombineRankerArg arg = new CombineRankerArg();
                _backgroundWorkerList[i].RunWorkerAsync(arg);
            }
        }

        /// <summary>
        /// Takes secondary lines one at a time and compares each with every primary line. At the
        /// first primary line that passes the overlap test, the secondary line's index is recorded
        /// and the search stops. Each line is handed out once, so each index is recorded at most
        /// once.
        /// </summary>
        private void CombineWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            CombineRankerArg arg = (CombineRankerArg)e.Argument;
            List<int> duplicateIndexes = new List<int>();

            for (RankerLine secondaryRankerLine = GetNextCurrentRankerLine(); 
                secondaryRankerLine != null; secondaryRankerLine = GetNextCurrentRankerLine())
            {
                bool dupFound = false;
                // Primary lines are read without the lock; RemoveDuplicates changes the primary
                // only after every worker has completed.
                for (int i = 0; i < _primaryRankerFile.Lines.Count; i++)
                {
                    RankerLine rankerLine = _primaryRankerFile.Lines[i];

                    int k = 0;
                    int currentCatchCount = 0;

                    double overlapArea = 0;
                    // This is a merge-style walk over two catchment lists sorted by Catchnum: k
                    // carries on from where the previous j left it, and a match moves both past
                    // the matched catchment. Example: secondary {1,3,5} against {3,5,7} gives 2
                    // matches.
                    for (int j = 0; j < rankerLine.SortedCatchments.Count; j++)
                    {
                        for (; k < secondaryRankerLine.SortedCatchments.Count; k++)
                        {
                            if (secondaryRankerLine.SortedCatchments[k].Catchnum ==
                                rankerLine.SortedCatchments[j].Catchnum)
                            {
                                // Overlap area sums the matched catchments' areas of the chosen
                                // kind; without a catchment table these areas are 0.
                                if (_areaType == AreaType.LandWaterAreaType)
                                {
                                    overlapArea += secondaryRankerLine.SortedCatchments[k].AreaLand +
                                        secondaryRankerLine.SortedCatchments[k].AreaWater;
                                }
                                else if (_areaType == AreaType.LandAreaType)
                                {
                                    overlapArea += secondaryRankerLine.SortedCatchments[k].AreaLand;
                                }
                                else if (_areaType == AreaType.WaterAreaType)
                                {
                                    overlapArea += secondaryRankerLine.SortedCatchments[k].AreaWater;
                                }

                                currentCatchCount++;

                                k++;
                                break;
                            }
                            else if (secondaryRankerLine.SortedCatchments[k].Catchnum >
                                rankerLine.SortedCatchments[j].Catchnum)
                            {
                                break;
                            }
                        }
                    }

                    // Lines sharing no catchment are never duplicates.
                    if (currentCatchCount > 0)
                    {
                        double percentOverlap1;
                        double percentOverlap2;

                        // ByArea divides the shared area by each line's total area; otherwise the
                        // shared count is divided by each line's catchment count. For example, 3
                        // shared catchments with 4 secondary and 5 primary catchments give 75% and
                        // 60%.
                        if (_overlapType == OverlapType.ByArea)
                        {
                            // Without a catchment table both totals are 0, giving 0/0 = NaN, and
                            // the threshold test below is then false.
                            double benchmarkArea1 = GetTotalRankerBenchmarkArea(secondaryRankerLine, _areaType);
                            double benchmarkArea2 = GetTotalRankerBenchmarkArea(rankerLine, _areaType);

                            percentOverlap1 = overlapArea / benchmarkArea1 * 100;
                            percentOverlap2 = overlapArea / benchmarkArea2 * 100;
                        }
                        else
                        {
                            percentOverlap1 = (double)currentCatchCount
                                / (double)secondaryRankerLine.SortedCatchments.Count * 100;
                            percentOverlap2 = (double)currentCatchCount
                                / (double)rankerLine.SortedCatchments.Count * 100;
                        }

                        // Both percentages must reach the threshold after rounding to one decimal,
                        // so 59.96 counts as 60.0. With the 75% and 60% example, a threshold of 60
                        // marks a duplicate and 70 does not.
                        if (Math.Round(percentOverlap1, 1) >= _overlapPercent
                            && Math.Round(percentOverlap2, 1) >= _overlapPercent)
                        {
                            AddDuplicateLineIndex(secondaryRankerLine.Index);
                            break;
                        }
                    }

                    // Cancel is checked after each primary line, so a worker stops within one
                    // comparison.
                    if (this.IsCancelled == true)
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Every worker adds to one shared list, so the add happens under _lock.
        /// </summary>
        private void AddDuplicateLineIndex(int lineIndex)
        {
            lock (_lock)
            {
                _currentDuplicateLineIndexes.Add(lineIndex);
            }
        }

        private void CombineWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // Monitor class is used for thread synchronisation
            // to avoid checking and updating IsCompleted at the same time
            lock (_lock)
            {
                // Each worker marks itself done under the lock before scanning. Only the worker
                // that completes last sees every flag set, so the event is set once per pass.
                ExtendedBackgroundWorker bgWorker = (ExtendedBackgroundWorker)sender;
                bgWorker.IsCompleted = true;
                DateTime currentDT = DateTime.Now;
                TimeSpan ts = currentDT.Subtract(bgWorker.StartTime);

                bool isCompleted = true;
                foreach (ExtendedBackgroundWorker backgroundWorker in _backgroundWorkerList)
                {
                    if (backgroundWorker.IsCompleted == false)
                    {
                        isCompleted = false;
                        break;
                    }
                }

                if (isCompleted == true)
                {
                    _completedAutoResetEvent.Set();
                }
            }
        }

        /// <summary>
        /// Hands out each line of the current file once across all workers. It stamps the line with
        /// its position so the recorded index can be removed later, and returns null when all lines
        /// are taken.
        /// </summary>
        private RankerLine GetNextCurrentRankerLine()
        {
            lock (_lock)
            {
                if (_currentRankerLineIndex < _currentRankerFile.Lines.Count)
                {
                    RankerLine rankerLine = _currentRankerFile.Lines[_currentRankerLineIndex];
                    rankerLine.Index = _currentRankerLineIndex;

                    _currentRankerLineIndex++;
                    return rankerLine;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Sums a line's catchment areas of the chosen kind. For example, catchments (land 2, water
        /// 1) and (land 3, water 0) give 6 for land and water, 5 for land and 1 for water.
        /// </summary>
        private double GetTotalRankerBenchmarkArea(RankerLine rankerLine, AreaType areaType)
        {
            double benchmarkArea = 0;
            if (areaType == AreaType.LandWaterAreaType)
            {
                benchmarkArea = rankerLine.SortedCatchments.Sum(c => c.AreaLand + c.AreaWater);
            }

            if (areaType == AreaType.LandAreaType)
            {
                benchmarkArea = rankerLine.SortedCatchments.Sum(c => c.AreaLand);
            }
            else if (areaType == AreaType.WaterAreaType)
            {
                benchmarkArea = rankerLine.SortedCatchments.Sum(c => c.AreaWater);
            }
            return benchmarkArea;
        }

        /// <summary>
        /// Copies land and water areas from the table into each catchment by Catchnum; catchments
        /// not found in the table keep 0.
        /// </summary>
        private void AddCatchmentArea(RankerFile rankerFile, CatchmentAreaTable catchAreaTable)
        {
            for (int i = 0; i < rankerFile.Lines.Count; i++)
            {
                RankerLine rankerLine = rankerFile.Lines[i];
                for (int j = 0; j < rankerLine.Catchments.Count; j++)
                {
                    int catchnum = rankerLine.Catchments[j].Catchnum;
                    // The probe carries only the catchnum, so the lookup relies on Records being
                    // sorted by the ordering CatchmentArea uses. A negative result means not
                    // found.
                    int recordIndex = catchAreaTable.Records.BinarySearch(
                        new CatchmentArea(0, 0, catchnum));
                    if (recordIndex >= 0)
                    {
                        // Properties are set through the list indexer, so CatchmentArea is a
                        // reference type. SortedCatchments holds these same objects, so the
                        // overlap walks read the areas set here.
                        rankerLine.Catchments[j].AreaLand = catchAreaTable.Records[recordIndex].AreaLand;
                        rankerLine.Catchments[j].AreaWater = catchAreaTable.Records[recordIndex].AreaWater;
                    }
                }
            }
        }

        /// <summary>
        /// The first line is the header. Each later line needs a name and then at least 8 numeric
        /// fields, with any fields after those read as integer catchment IDs. One line that is short,
        /// not numeric or with a catchment ID such as 3.0 makes the whole file invalid (null). An
        /// empty file gives a file with no header and no lines.
        /// </summary>
        private RankerFile ReadRankerFile(String rankerFilename)
        {
            RankerFile rankerFile = new RankerFile();
            rankerFile.Name = rankerFilename;
            
            List<RankerLine> rankerLines = new List<RankerLine>();
            rankerFile.Lines = rankerLines;

            // FileShare.ReadWrite lets the file be read while another program holds it open for
            // writing.
            using (TextReader tr = new StreamReader(new FileStream(rankerFilename, FileMode.Open, 
                FileAccess.Read, FileShare.ReadWrite)))
            {
                String line = tr.ReadLine();
                if (line != null)
                {
                    RankerHeader rankerHeader = new RankerHeader(line);
                    rankerFile.Header = rankerHeader;

                    // Index records the line's position as read; GetNextCurrentRankerLine restamps
                    // it during step two.
                    int rankerLineIndex = 0;
                    while ((line = tr.ReadLine()) != null)
                    {
                        String[] items = line.Split(new string[] { "," }, StringSplitOptions.None);
                        if (items.Length >= 9)
                        {
                            for (int i = 1; i < items.Length; i++)
                            {
                                if (Numeric.IsNumeric(items[i]) == false || (i >= 9 && Numeric.IsInteger(items[i]) == false))
                                {
                                    return null;
                                }
                            }

                            RankerLine rankerLine = new RankerLine();
                            rankerLine.Index = rankerLineIndex;
                            rankerLine.Name = items[0];
                            rankerLine.AreaTarget = Convert.ToDouble(items[1]);
                            rankerLine.AreaOfWholePB = Convert.ToDouble(items[2]);
                            rankerLine.AreaWeightedIntactnessPB = Convert.ToDouble(items[3]);
                            rankerLine.AreaTerrestrialPB = Convert.ToDouble(items[4]);
                            rankerLine.AreaWeightedIntactnessTerrestrialPB = Convert.ToDouble(items[5]);
                            rankerLine.AreaAquaticPB = Convert.ToDouble(items[6]);
                            rankerLine.AreaWeightedIntactnessAquaticPB = Convert.ToDouble(items[7]);
                            rankerLine.AreaTargetProportion = Convert.ToDouble(items[8]);

                            // Catchments keeps file order for output, while SortedCatchments holds
                            // the same objects in sorted order for the overlap walks.
                            List<CatchmentArea> catchments = new List<CatchmentArea>();
                            for (int i = 9; i < items.Length; i++)
                            {
                                int catchnum = Convert.ToInt32(items[i]);
                                catchments.Add(new CatchmentArea(0, 0, catchnum));
                            }
                            rankerLine.Catchments = catchments;

                            List<CatchmentArea> sortedCatchments = new List<CatchmentArea>();
                            sortedCatchments.AddRange(catchments);
                            sortedCatchments.Sort();
                            rankerLine.SortedCatchments = sortedCatchments;

                            rankerLines.Add(rankerLine);
                            rankerLineIndex++;
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
            }
            return rankerFile;
        }

        /// <summary>
        /// Sets the flag that step-two workers read and forwards to the step-one remover. The
        /// null-conditional covers a Cancel before Process has built the remover.
        /// </summary>
        public void Cancel()
        {
            this.IsCancelled = true;
            this._fileDuplicateRemover?.Cancel();
        }

        /// <summary>
        /// Writes the merged file, replacing any existing one. It writes the header line, then each
        /// line's name, eight values and catchment IDs in their read order, comma-separated.
        /// </summary>
        private void OutputRankerFile(RankerFile rankerFile, String outputFilename)
        {
            TextWriter tw = new StreamWriter(new FileStream(outputFilename,
                FileMode.Create, FileAccess.Write));
            // A file with no header gives null here, and WriteLine then writes an empty first
            // line.
            tw.WriteLine(rankerFile.Header?.Header);

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < rankerFile.Lines.Count; i++)
            {
                sb.Append(rankerFile.Lines[i].Name);
                sb.Append(",");
                sb.Append(rankerFile.Lines[i].AreaTarget);
                sb.Append(",");
                sb.Append(rankerFile.Lines[i].AreaOfWholePB);
                sb.Append(",");
                sb.Append(rankerFile.Lines[i].AreaWeightedIntactnessPB);
                sb.Append(",");
                sb.Append(rankerFile.Lines[i].AreaTerrestrialPB);
                sb.Append(",");
                sb.Append(rankerFile.Lines[i].AreaWeightedIntactnessTerrestrialPB);
                sb.Append(",");
                sb.Append(rankerFile.Lines[i].AreaAquaticPB);
                sb.Append(",");
                sb.Append(rankerFile.Lines[i].AreaWeightedIntactnessAquaticPB);
                sb.Append(",");
                sb.Append(rankerFile.Lines[i].AreaTargetProportion);

                for (int j = 0; j < rankerFile.Lines[i].Catchments.Count; j++)
                {
                    CatchmentArea catchment = rankerFile.Lines[i].Catchments[j];
                    sb.Append(",");
                    sb.Append(catchment.Catchnum);
                }

                tw.WriteLine(sb.ToString());
                sb = new StringBuilder();
            }

            tw.Close();
        }

        /// <summary>
        /// Collects names that occur more than once among the merged lines, compared
        /// case-sensitively. It writes them one per line to a sibling file named after the output
        /// plus _dups.csv, so merged.csv gives merged_dups.csv. No file is written when no name
        /// repeats.
        /// </summary>
        private void OutputDuplicateIDs(RankerFile rankerFile, String outputFilename)
        {
            // Reset first, so the properties describe this run only.
            HasDuplicateIDs = false;
            DuplicateIDCount = 0;

            List<string> rankerLineNames = new List<string>();
            int i = 0;
            foreach (RankerLine rankerLine in rankerFile.Lines) {
                rankerLineNames.Add(rankerLine.Name);
                i++;
            }

            List<string> dups = rankerLineNames.GroupBy(x => x)
                .Where(group => group.Count() > 1)
                .Select(group => group.Key)
                .ToList();
            if (dups.Count > 0) {
                string dts = string.Join(Environment.NewLine, dups.ToArray());
                TextWriter tw = new StreamWriter(new FileStream(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(outputFilename), System.IO.Path.GetFileNameWithoutExtension(outputFilename) + "_dups.csv"),
                FileMode.Create, FileAccess.Write));
                tw.WriteLine(dts);
                tw.Close();

                HasDuplicateIDs = true;
                DuplicateIDCount = dups.Count;
            }
        }

        /// <summary>
        /// Every event starts with an empty delegate, so raising needs no null check. Handlers run
        /// on whichever thread raises, which is usually a worker thread.
        /// </summary>
        protected virtual void OnProgressChanged(ProgressEventArgs e)
        {
            this.ProgressChanged(this, e);
        }

        protected virtual void OnSecondaryProgressChanged(ProgressEventArgs e)
        {
            this.SecondaryProgressChanged(this, e);
        }

        protected virtual void OnStatusChanged(StatusEventArgs e)
        {
            this.StatusChanged(this, e);
        }

        protected virtual void OnError(StatusEventArgs e)
        {
            this.Error(this, e);
        }

        protected virtual void OnCancelled(EventArgs e)
        {
            this.Cancelled(this, e);
        }

        protected virtual void OnFinished(EventArgs e)
        {
            this.Finished(this, e);
        }
    }
}
