using System.Collections.Generic;
using BenchmarkBuilder.Models.CatchmentModel;
using BenchmarkBuilder.Models.StreamModel;
using BenchmarkBuilder.Models.SeedModel;

namespace BenchmarkBuilder
{
    internal class BuilderSeedReserveArgument
    {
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
        public SeedReserve StartSeed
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
        public List<double> IntactnessThresholds
        {
            get; set;
        }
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

        public BuilderSeedReserveArgument(CatchmentTable catchmntTable,
                                            List<StreamCatchIndexOrder> orderedStreams,
                                            SeedTypes seedtyp,
                                            SeedReserve seedRes,
                                            int startSeedIdx,
                                            bool isConstructBenchmarks,
                                            List<double> intactnessThresholds,
                                            double areaTargetMult,
                                            AreaTargetType areaTargetType,
                                            bool isHandleIsolatedCatchments,
                                            bool isOutputUpCatchments,
                                            bool isOutputDownCatchments,
                                            bool isOutputHydrologyMetrics,
                                            bool isLog)
        {
            CatchmentsTable = catchmntTable;
            StreamsList = orderedStreams;
            SeedType = seedtyp;
            StartSeed = seedRes;
            StartSeedListIndex = startSeedIdx;
            IsConstructingBenchmarks = isConstructBenchmarks;
            IntactnessThresholds = intactnessThresholds;
            AreaTargetMultiplier = areaTargetMult;
            AreaTargetType = areaTargetType;
            IsHandleIsolatedCatchments = isHandleIsolatedCatchments;
            IsOutputUpstreamCatchments = isOutputUpCatchments;
            IsOutputDownstreamCatchments = isOutputDownCatchments;
            IsOutputHydrologyMetrics = isOutputHydrologyMetrics;
            IsLogging = isLog;
        }

    }
}
