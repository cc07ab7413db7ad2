/*
 * Carries one aggregation result together with the catchment indices upstream and downstream of
 * it, its statistics, and the seed list index and seed name it was started from; every property is
 * publicly settable after construction.
 */
using System.Collections.Generic;
using BenchmarkBuilder.Models;
using BenchmarkBuilder.Models.AggregationModel;
using BenchmarkBuilder.Models.CatchmentModel;
using Quamezo.Utilities;

namespace BenchmarkBuilder.Builder
{
    internal class BuilderOutput
    {
        #region Variables and Properties
        public Aggregation CatchmentAggregation { get; set; }
        public List<CatchmentIndex> UpstreamCatchments { get; set; }
        public List<CatchmentIndex> DownstreamCatchments { get; set; }
        public AggregationStatistic AggregationStats { get; set; }
        public int StartSeedListIndex { get; set; }
        public string SeedName { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Stores each argument in the matching property with no checks, so null lists or a null
        /// aggregation pass through unchanged, and the lists are held by reference, so later
        /// changes to them by the caller show here.
        /// </summary>
        public BuilderOutput(Aggregation catchagg, List<CatchmentIndex> upcatchments, List<CatchmentIndex> downcatchments, AggregationStatistic aggstats, int seedlistidx, string seedname)
        {
            CatchmentAggregation = catchagg;
            UpstreamCatchments = upcatchments;
            DownstreamCatchments = downcatchments;
            AggregationStats = aggstats;
            StartSeedListIndex = seedlistidx;
            SeedName = seedname;
        }
        #endregion
    }
}
