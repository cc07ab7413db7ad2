/*
 * Gathers every input needed to build from one catchment seed into a single object, so it can be
 * handed on as one value. The constructor only copies each parameter into its property and
 * validates nothing. The table and lists are stored by reference, so they stay shared with whoever
 * built the argument.
 */
using System.Collections.Generic;
using BenchmarkBuilder.Models.CatchmentModel;
using BenchmarkBuilder.Models.StreamModel;
using BenchmarkBuilder.Models.SeedModel;

namespace BenchmarkBuilder
{
    internal class BuilderSeedCatchmentArgument
    {
        /// <summary>
        /// Setters are public, so any holder of the argument can replace a value after
        /// construction.
        /// </summary>
        public CatchmentTable CatchmentsTable
        {
            get; set;
        }
        public List<StreamCatchIndexOrder> StreamsList
        {
            get; set;
        }
        public SeedTypes SeedType
        {
            get; set;
        }
        /// <summary>
        /// Typed as SeedCatchment; this is the only member whose type differs from the reserve-seed
        /// argument.
        /// </summary>
        public SeedCatchment StartSeed
        {
            get; set;
        }
        public int StartSeedListIndex
        {
            get; set;
        }
        public bool IsConstructingBenchmarks
        {
            get; set;
        }
        /// <summary>
        /// Holds the caller's list itself, so later changes to that list are visible through this
        /// property.
        /// </summary>
        public List<double> IntactnessThresholds
        {
            get; set;
        }
        /// <summary>
        /// Stored exactly as given; no range is enforced here.
        /// </summary>
        public double AreaTargetMultiplier
        {
            get; set;
        }
        public AreaTargetType AreaTargetType
        {
            get; set;
        }
        public bool IsHandleIsolatedCatchments
        {
            get; set;
        }
        public bool IsOutputUpstreamCatchments
        {
            get; set;
        }
        public bool IsOutputDownstreamCatchments
        {
            get; set;
        }
        public bool IsOutputHydrologyMetrics
        {
            get; set;
        }
        public bool IsLogging
        {
            get; set;
        }

        /// <summary>
        /// Several parameter names differ from their properties (orderedStreams to StreamsList,
        /// seed to StartSeed, startSeedIdx to StartSeedListIndex, isOutputUpCatchments to
        /// IsOutputUpstreamCatchments), so match arguments by position when calling.
        /// </summary>
        public BuilderSeedCatchmentArgument(CatchmentTable catchmentsTable,
                                            List<StreamCatchIndexOrder> orderedStreams,
                                            SeedTypes seedType,
                                            SeedCatchment seed,
                                            int startSeedIdx,
                                            bool isConstructBenchmarks,
                                            List<double> intactnessThresholds,
                                            double areaTargetMultiplier,
                                            AreaTargetType areaTargetType,
                                            bool isHandleIsolatedCatchments,
                                            bool isOutputUpCatchments,
                                            bool isOutputDownCatchments,
                                            bool isOutputHydrologyMetrics,
                                            bool isLogging)
        {
            CatchmentsTable = catchmentsTable;
            StreamsList = orderedStreams;
            SeedType = seedType;
            StartSeed = seed;
            StartSeedListIndex = startSeedIdx;
            IsConstructingBenchmarks = isConstructBenchmarks;
            IntactnessThresholds = intactnessThresholds;
            AreaTargetMultiplier = areaTargetMultiplier;
            AreaTargetType = areaTargetType;
            IsHandleIsolatedCatchments = isHandleIsolatedCatchments;
            IsOutputUpstreamCatchments = isOutputUpCatchments;
            IsOutputDownstreamCatchments = isOutputDownCatchments;
            IsOutputHydrologyMetrics = isOutputHydrologyMetrics;
            IsLogging = isLogging;
        }
    }
}
