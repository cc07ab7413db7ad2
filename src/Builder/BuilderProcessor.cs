using System;
using System.Collections.Generic;
using System.ComponentModel;
using BenchmarkBuilder.Exceptions;
using BenchmarkBuilder.Models.AggregationModel;
using BenchmarkBuilder.Models.CatchmentModel;
using BenchmarkBuilder.Models.SeedModel;
using BenchmarkBuilder.Models.StreamModel;

namespace BenchmarkBuilder.Builder
{
    /// <summary>
    /// Grows one benchmark from one seed: a catchment seed, or the catchments of a reserve given
    /// through AddSeedReserveCatchments. Neighbouring catchments at or above the intactness
    /// threshold join one at a time, upstream ones first, until the area target (the seed's target
    /// times the multiplier) of the chosen area type is passed or none qualifies.
    /// </summary>
    internal class BuilderProcessor
    {
        #region Fields
        private readonly CatchmentTable _catchTable;
        private readonly List<Catchment> _records;
        private readonly List<StreamCatchIndexOrder> _streams;
        private readonly SeedTypes _seedType;
        private readonly SeedCatchment _seed;
        private readonly bool _isConstructingBenchmarks;
        private readonly List<double> _intactnessThresholds;
        private readonly double _areaTargetMultiplier;
        private readonly AreaTargetType _areaTargetType;
        private readonly bool _isHandleIsolatedCatchments;
        private readonly bool _isFindingUpstream;
        private readonly bool _isFindingDownstream;
        private readonly HashSet<int> _members = new HashSet<int>();
        private bool _isTargetPassed;
        #endregion

        #region Properties
        public BackgroundWorker Worker { get; set; }
        public DoWorkEventArgs WorkEventArgs { get; set; }
        public Aggregation CatchmentAggregation { get; private set; }
        public List<CatchmentIndex> UpstreamCatchments { get; private set; }
        public List<CatchmentIndex> DownstreamCatchments { get; private set; }
        public AggregationStatistic AggregationStats { get; private set; }
        public int StartSeedListIndex { get; private set; }
        #endregion

        #region Constructors
        /// <summary>
        /// The stream list holds every catchment sorted by Order1_3. Logging is not used by the
        /// processor.
        /// </summary>
        public BuilderProcessor(CatchmentTable catchTable, List<StreamCatchIndexOrder> orderedStreams,
                                SeedTypes seedType, SeedCatchment seed, int seedListIndex,
                                bool isConstructBenchmarks, List<double> intactnessThresholds,
                                double areaTargetMultiplier, AreaTargetType areaTargetType,
                                bool isHandleIsolatedCatchments, bool isOutputUpstreamCatchments,
                                bool isOutputDownstreamCatchments, bool isOutputHydrologyMetrics,
                                bool isLogging)
        {
            _catchTable = catchTable;
            _records = catchTable.Records;
            _streams = orderedStreams;
            _seedType = seedType;
            _seed = seed;
            StartSeedListIndex = seedListIndex;
            _isConstructingBenchmarks = isConstructBenchmarks;
            _intactnessThresholds = intactnessThresholds;
            _areaTargetMultiplier = areaTargetMultiplier;
            _areaTargetType = areaTargetType;
            _isHandleIsolatedCatchments = isHandleIsolatedCatchments;
            _isFindingUpstream = isOutputUpstreamCatchments || isOutputHydrologyMetrics;
            _isFindingDownstream = isOutputDownstreamCatchments || isOutputHydrologyMetrics;
        }
        #endregion

        #region Build
        /// <summary>
        /// Puts the reserve's catchments, in the order given (the first is the seed), into the
        /// benchmark and its statistics. Returns false when they already pass the area target, so
        /// there is nothing left to grow; the upstream and downstream lists are then filled here.
        /// </summary>
        public bool AddSeedReserveCatchments(List<int> catchnums)
        {
            StartBenchmark();
            foreach (int catchnum in catchnums)
            {
                int idx = _catchTable.GetIndex(catchnum);
                if (idx < 0)
                {
                    throw new ValueNotFoundException("Reserve catchment " + catchnum + " is not in the PAT data source!");
                }
                if (!_members.Contains(idx) && !AddToBenchmark(idx))
                {
                    _isTargetPassed = true;
                }
            }
            if (_isTargetPassed)
            {
                FindStreamCatchments();
            }
            return !_isTargetPassed;
        }

        /// <summary>
        /// A catchment seed starts the benchmark only when it is usable (see GetSeedAttributes);
        /// otherwise CatchmentAggregation stays null and the seed gives no row. Growth runs only
        /// when constructing benchmarks; a cancelled run stops here without the stream lists.
        /// </summary>
        public void Build()
        {
            if (_seedType == SeedTypes.Catchment)
            {
                int seedIdx = _catchTable.GetIndex(_seed.Catchnum);
                SeedAttributes attributes = GetSeedAttributes(seedIdx);
                if (attributes != SeedAttributes.Streamed && attributes != SeedAttributes.Unstreamed)
                {
                    return;
                }
                StartBenchmark();
                _isTargetPassed = !AddToBenchmark(seedIdx);
            }
            if (_isConstructingBenchmarks && !_isTargetPassed && !Grow())
            {
                return;
            }
            FindStreamCatchments();
        }

        /// <summary>
        /// A seed that is not in the table, is below the first intactness threshold (checked only
        /// when constructing benchmarks) or has no land is not usable. A usable seed is Streamed
        /// when it has a stream code (Order1_3).
        /// </summary>
        private SeedAttributes GetSeedAttributes(int seedIdx)
        {
            if (seedIdx < 0)
            {
                return SeedAttributes.NonExistent;
            }
            Catchment seed = _records[seedIdx];
            if (_isConstructingBenchmarks && seed.Intactness < _intactnessThresholds[0])
            {
                return SeedAttributes.BelowThreshold;
            }
            if (seed.AreaLand <= 0)
            {
                return SeedAttributes.AllWater;
            }
            return seed.Order1_3.Length > 0 ? SeedAttributes.Streamed : SeedAttributes.Unstreamed;
        }

        private void StartBenchmark()
        {
            CatchmentAggregation = new Aggregation();
            AggregationStats = new AggregationStatistic(_seed.AreaTarget * _areaTargetMultiplier);
        }

        /// <summary>
        /// Returns false once the area target is passed; the catchment that passes it is kept.
        /// </summary>
        private bool AddToBenchmark(int idx)
        {
            Catchment catchment = _records[idx];
            _members.Add(idx);
            CatchmentAggregation.AddCatchment(new CatchmentIndex(catchment.Catchnum, idx), catchment.SubSubCode);
            return AggregationStats.AddCatchment(catchment, _areaTargetType);
        }
        #endregion

        #region Growth
        /// <summary>
        /// The thresholds are used in the order given: growth runs with the first until no
        /// neighbour qualifies, then the next lets further catchments join, and so on. Within a
        /// threshold, candidates join first come, first served, upstream candidates before the
        /// rest. Returns false when the worker asked to cancel.
        /// </summary>
        private bool Grow()
        {
            foreach (double threshold in _intactnessThresholds)
            {
                Queue<int> upstream = new Queue<int>();
                Queue<int> others = new Queue<int>();
                int memberCount = CatchmentAggregation.Catchments.Count;
                for (int i = 0; i < memberCount; i++)
                {
                    AddCandidates(CatchmentAggregation.Catchments[i].Index, threshold, upstream, others);
                }

                int next;
                while ((next = NextCandidate(upstream, others)) >= 0)
                {
                    if (Worker != null && Worker.CancellationPending)
                    {
                        WorkEventArgs.Cancel = true;
                        return false;
                    }
                    if (!AddToBenchmark(next))
                    {
                        return true;
                    }
                    AddCandidates(next, threshold, upstream, others);
                }
            }
            return true;
        }

        /// <summary>
        /// Queues the member's neighbours that may join: not in the benchmark, at or above the
        /// threshold, and not flagged isolated unless isolated catchments are handled. A neighbour
        /// upstream of the member goes to the upstream queue.
        /// </summary>
        private void AddCandidates(int memberIdx, double threshold, Queue<int> upstream, Queue<int> others)
        {
            Catchment member = _records[memberIdx];
            foreach (CatchmentIndex nbr in member.Neighbors)
            {
                Catchment candidate = _records[nbr.Index];
                if (_members.Contains(nbr.Index) || candidate.Intactness < threshold ||
                    (candidate.IsIsolated != 0 && !_isHandleIsolatedCatchments))
                {
                    continue;
                }
                (IsUpstream(candidate, member) ? upstream : others).Enqueue(nbr.Index);
            }
        }

        /// <summary>
        /// A catchment may sit in both queues; one that has joined meanwhile is skipped. Returns
        /// -1 when no candidate is left.
        /// </summary>
        private int NextCandidate(Queue<int> upstream, Queue<int> others)
        {
            foreach (Queue<int> queue in new[] { upstream, others })
            {
                while (queue.Count > 0)
                {
                    int idx = queue.Dequeue();
                    if (!_members.Contains(idx))
                    {
                        return idx;
                    }
                }
            }
            return -1;
        }
        #endregion

        #region Streams
        /// <summary>
        /// The one upstream/downstream rule. Order1_3 (Order1 followed by Order3) is a catchment's
        /// stream code, and each catchment's code extends the code of the catchment it drains
        /// into. So catchment a lies upstream of catchment b (drains through it) when both are in
        /// the same Basin and b's code is a proper prefix of a's; b then lies downstream of a. A
        /// catchment without a code is on no stream. Order2 plays no part.
        /// </summary>
        private static bool IsUpstream(Catchment a, Catchment b)
        {
            return a.Basin == b.Basin && b.Order1_3.Length > 0 && a.Order1_3.Length > b.Order1_3.Length &&
                   a.Order1_3.StartsWith(b.Order1_3, StringComparison.Ordinal);
        }

        /// <summary>
        /// Fills the lists that were asked for with the catchments outside the benchmark upstream
        /// or downstream of any member, in stream (Order1_3) order.
        /// </summary>
        private void FindStreamCatchments()
        {
            if (_isFindingUpstream)
            {
                UpstreamCatchments = FindStreamCatchments(true);
            }
            if (_isFindingDownstream)
            {
                DownstreamCatchments = FindStreamCatchments(false);
            }
        }

        /// <summary>
        /// The sorted stream list narrows the search and IsUpstream decides. Catchments upstream
        /// of a member have codes that start with the member's code, so they follow it in the
        /// list; those downstream have codes that the member's code starts with.
        /// </summary>
        private List<CatchmentIndex> FindStreamCatchments(bool isUpstream)
        {
            SortedSet<int> found = new SortedSet<int>();
            foreach (CatchmentIndex memberIdx in CatchmentAggregation.Catchments)
            {
                Catchment member = _records[memberIdx.Index];
                string memberCode = member.Order1_3;
                int length = isUpstream ? memberCode.Length : 1;
                for (; length > 0 && length <= memberCode.Length; length++)
                {
                    string code = memberCode.Substring(0, length);
                    for (int pos = FindStreamPosition(code);
                         pos < _streams.Count && (isUpstream ? _streams[pos].Order1_3.StartsWith(code, StringComparison.Ordinal) : _streams[pos].Order1_3 == code);
                         pos++)
                    {
                        Catchment other = _records[_streams[pos].CatchIndex];
                        if (!_members.Contains(other.Index) &&
                            (isUpstream ? IsUpstream(other, member) : IsUpstream(member, other)))
                        {
                            found.Add(pos);
                        }
                    }
                }
            }

            List<CatchmentIndex> catchments = new List<CatchmentIndex>();
            foreach (int pos in found)
            {
                Catchment catchment = _records[_streams[pos].CatchIndex];
                catchments.Add(new CatchmentIndex(catchment.Catchnum, catchment.Index));
            }
            return catchments;
        }

        /// <summary>
        /// First position in the stream list whose Order1_3 is not before the code, compared as
        /// the list was sorted.
        /// </summary>
        private int FindStreamPosition(string code)
        {
            StreamCatchIndexOrder key = new StreamCatchIndexOrder(-1, 0, code);
            int low = 0;
            int high = _streams.Count;
            while (low < high)
            {
                int mid = (low + high) / 2;
                if (_streams[mid].CompareTo(key) < 0)
                {
                    low = mid + 1;
                }
                else
                {
                    high = mid;
                }
            }
            return low;
        }
        #endregion
    }
}
