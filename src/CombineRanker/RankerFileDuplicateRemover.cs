/*
 * Removes lines within each ranker file that overlap another line of the same file beyond a
 * threshold. RemoveDuplicates starts background workers that take whole files from a locked cursor
 * and edit each file's Lines in place. It then blocks on an AutoResetEvent until the last worker
 * completes, and raises Finished, or Cancelled if Cancel was called, on the calling thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quamezo.Utilities;
using BenchmarkBuilder.Controls;
using BenchmarkBuilder.EventArguments;

namespace BenchmarkBuilder.CombineRanker
{
    internal class RankerFileDuplicateRemover
    {
        private double _overlapPercent;
        private OverlapType _overlapType;
        private AreaType _areaType;
        private int _numberOfBackgroundWorkers;

        public event EventHandler<StatusEventArgs> StatusChanged = delegate { };
        public event EventHandler<ProgressEventArgs> ProgressChanged = delegate { };
        public event EventHandler<EventArgs> Cancelled = delegate { };
        public event EventHandler<EventArgs> Finished = delegate { };

        public bool IsCancelled { get; private set; }

        /// <summary>
        /// The caller's file objects; their Lines lists are edited in place.
        /// </summary>
        private List<RankerFile> _rankerFiles;
        /// <summary>
        /// Cursor into _rankerFiles that is never reset, so an instance hands each file out once;
        /// the processor builds a new remover for each run.
        /// </summary>
        private int _fileIndex;
        private RankerFile _rankerFile;

        private List<ExtendedBackgroundWorker> _backgroundWorkerList;
        private System.Threading.AutoResetEvent _completedAutoResetEvent;
        private Object _lock;

        public RankerFileDuplicateRemover(List<RankerFile> rankerFiles, double overlapPercent,
            OverlapType overlapType, AreaType areaType, int numberOfBackgroundWorkers)
        {
            _rankerFiles = rankerFiles;
            _overlapPercent = overlapPercent;
            _overlapType = overlapType;
            _areaType = areaType;
            _numberOfBackgroundWorkers = numberOfBackgroundWorkers;
        }

        /// <summary>
        /// Blocks the calling thread until every worker has completed, then reports the outcome on
        /// that thread.
        /// </summary>
        public void RemoveDuplicates()
        {
            this.IsCancelled = false;

            DateTime startTime = DateTime.Now;

            // Created before the workers start, so an early Set is not lost.
            _completedAutoResetEvent = new System.Threading.AutoResetEvent(false);
            
            DoBackgroundWorkers(_overlapPercent, _overlapType, _areaType, _numberOfBackgroundWorkers);

            _completedAutoResetEvent.WaitOne();

            if (this.IsCancelled == false)
            {
                DateTime endTime = DateTime.Now;
                TimeSpan timeTaken = endTime.Subtract(startTime);

                EventArgs eArgs = new EventArgs();

                OnFinished(eArgs);
            }
            else
            {
                OnCancelled(new EventArgs());
            }
        }

        /// <summary>
        /// The overlap settings reach each worker in a RankerFileDuplicateRemoverArg. All workers
        /// are listed before any starts, so the completion scan sees the full list.
        /// </summary>
        private void DoBackgroundWorkers(double overlapPercent, OverlapType overlapType, AreaType areaType,
            int numberOfBackgroundWorkers)
        {
            _lock = new Object();
            
            _backgroundWorkerList = new List<ExtendedBackgroundWorker>();

            for (int i = 0; i < _numberOfBackgroundWorkers; i++)
            {
                ExtendedBackgroundWorker bw = new ExtendedBackgroundWorker();
                bw.Index = i;
                bw.DoWork += new System.ComponentModel.DoWorkEventHandler(Worker_DoWork);
                bw.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(Worker_RunWorkerCompleted);
                bw.IsCompleted = false;
                bw.StartTime = DateTime.Now;

                _backgroundWorkerList.Add(bw);
            }

            for (int i = 0; i < _numberOfBackgroundWorkers; i++)
            {
                RankerFileDuplicateRemoverArg arg = new RankerFileDuplicateRemoverArg();
                arg.OverlapPercent = overlapPercent;
                arg.OverlapType = overlapType;
                arg.AreaType = areaType;
                _backgroundWorkerList[i].RunWorkerAsync(arg);
            }
        }

        /// <summary>
        /// For each file taken, every line is compared with every other line of that file whose
        /// name differs, ignoring case. Lines that pass the overlap test against the current line
        /// are removed before the next line is checked. A line is never compared with itself, and
        /// same-named lines never remove each other.
        /// </summary>
        private void Worker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            RankerFileDuplicateRemoverArg arg = (RankerFileDuplicateRemoverArg)e.Argument;
            for (RankerFile rankerFile = GetNextRankerFile(); rankerFile != null;
                rankerFile = GetNextRankerFile())
            {
                List<int> duplicateIndexes = new List<int>();

                DateTime startTime = DateTime.Now;

                for (int i = 0; i < rankerFile.Lines.Count; i++)
                {
                    RankerLine sourceRankerLine = rankerFile.Lines[i];

                    for (int j = 0; j < rankerFile.Lines.Count; j++)
                    {
                        RankerLine rankerLine = rankerFile.Lines[j];
                        if (sourceRankerLine.Name.Equals(rankerLine.Name, StringComparison.OrdinalIgnoreCase) == false)
                        {
                            int l = 0;
                            int currentCatchCount = 0;

                            double overlapArea = 0;
                            // Merge-style walk over both sorted catchment lists, as in step two.
                            for (int k = 0; k < sourceRankerLine.SortedCatchments.Count; k++)
                            {
                                for (; l < rankerLine.SortedCatchments.Count; l++)
                                {
                                    if (rankerLine.SortedCatchments[l].Catchnum ==
                                        sourceRankerLine.SortedCatchments[k].Catchnum)
                                    {
                                        // The branch for both area kinds is followed by a separate
                                        // if that does not match that type, so the area is added
                                        // once.
                                        if (arg.AreaType == AreaType.LandWaterAreaType)
                                        {
                                            overlapArea += rankerLine.SortedCatchments[l].AreaLand +
                                                rankerLine.SortedCatchments[l].AreaWater;
                                        }
                                        if (arg.AreaType == AreaType.LandAreaType)
                                        {
                                            overlapArea += rankerLine.SortedCatchments[l].AreaLand;
                                        }
                                        else if (arg.AreaType == AreaType.WaterAreaType)
                                        {
                                            overlapArea += rankerLine.SortedCatchments[l].AreaWater;
                                        }

                                        currentCatchCount++;

                                        l++;
                                        break;
                                    }
                                    else if (rankerLine.SortedCatchments[l].Catchnum >
                                        sourceRankerLine.SortedCatchments[k].Catchnum)
                                    {
                                        break;
                                    }
                                }
                            }

                            // The scoring rules and the rounding to 1 decimal match step two.
                            if (currentCatchCount > 0)
                            {
                                double percentOverlap1;
                                double percentOverlap2;

                                if (arg.OverlapType == OverlapType.ByArea)
                                {
                                    // Without a catchment table both totals are 0 and the ByArea
                                    // percentages are NaN, so the test below fails.
                                    double benchmarkArea1 = GetTotalRankerBenchmarkArea(rankerLine, arg.AreaType);
                                    double benchmarkArea2 = GetTotalRankerBenchmarkArea(sourceRankerLine, arg.AreaType);

                                    percentOverlap1 = overlapArea / benchmarkArea1 * 100;
                                    percentOverlap2 = overlapArea / benchmarkArea2 * 100;
                                }
                                else
                                {
                                    percentOverlap1 = (double)currentCatchCount
                                        / (double)rankerLine.SortedCatchments.Count * 100;
                                    percentOverlap2 = (double)currentCatchCount
                                        / (double)sourceRankerLine.SortedCatchments.Count * 100;
                                }

                                if (Math.Round(percentOverlap1, 1) >= arg.OverlapPercent
                                    && Math.Round(percentOverlap2, 1) >= arg.OverlapPercent)
                                {
                                    // Records the other line's index; the current source line is
                                    // kept.
                                    duplicateIndexes.Add(j);
                                }
                            }
                        }

                        // Checked after every comparison, so Cancel takes effect quickly.
                        if (this.IsCancelled == true)
                        {
                            return;
                        }
                    }

                    if (duplicateIndexes.Count > 0)
                    {
                        // Removal goes from the highest index down so lower indexes still name the
                        // same lines; for example, {2,5} removes 5 then 2.
                        duplicateIndexes.Sort();
                        String duplicateNames = null;
                        foreach (int duplicateIndex in duplicateIndexes)
                        {
                            duplicateNames += rankerFile.Lines[duplicateIndex].Name.ToString() + ",";
                        }

                        for (int j = duplicateIndexes.Count - 1; j >= 0; j--)
                        {
                            rankerFile.Lines.RemoveAt(duplicateIndexes[j]);
                        }
                        // Cleared so the next source line starts with an empty list.
                        duplicateIndexes = new List<int>();
                    }
                }

                DateTime endTime = DateTime.Now;
                TimeSpan timeTaken = endTime.Subtract(startTime);
            }
        }

        private void Worker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // Monitor class is used for thread synchronisation
            // to avoid checking and updating IsCompleted at the same time
            lock (_lock)
            {
                // Same last-worker scan as step two: only the worker that finds every flag set
                // signals the waiting thread.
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
        /// Hands each file to one worker. Progress is raised inside the lock with the count handed
        /// out so far, so with three files the reports are 1, 2 and 3 in order.
        /// </summary>
        private RankerFile GetNextRankerFile()
        {
            lock (_lock)
            {
                int fileIndex = _fileIndex;
                if (fileIndex < _rankerFiles.Count)
                {
                    _fileIndex++;
                    ProgressEventArgs peArgs = new ProgressEventArgs(_fileIndex);
                    OnProgressChanged(peArgs);
                    return _rankerFiles[fileIndex];
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Same area totals as the processor uses: land, water or both, summed over the line's
        /// catchments.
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
        /// Only sets the flag; workers stop at their next check, and RemoveDuplicates raises
        /// Cancelled once all have completed.
        /// </summary>
        public void Cancel()
        {
            this.IsCancelled = true;
        }

        protected virtual void OnStatusChanged(StatusEventArgs e)
        {
            this.StatusChanged(this, e);
        }

        protected virtual void OnProgressChanged(ProgressEventArgs e)
        {
            this.ProgressChanged(this, e);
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
