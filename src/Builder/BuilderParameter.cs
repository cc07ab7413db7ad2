/*
 * Holds every setting the benchmark builder takes, as plain settable properties with no logic or
 * validation. They fall into four groups: the seed file, run options, the PAT table and the
 * neighbour table. In each table group, the Filename and Table properties locate the data and the
 * Header properties hold column names rather than values. Nothing is filled in by this class, so
 * callers must set each property before use.
 */
namespace BenchmarkBuilder.Builder
{
    /// <summary>
    /// All parameters used by the Benchmark Builder
    /// </summary>
    public class BuilderParameter
    {
        //seed file

        public string SeedFilename { get; set; }
        public string SeedTable { get; set; }
        public SeedTypes SeedType { get; set; }
        public string SeedCatchnumHeader { get; set; }
        public string SeedAreaTargetHeader { get; set; }
        public string SeedReserveNameHeader { get; set; }
        public bool ConstructBenchmarks { get; set; }

        //run parameters

        public string RunIntactnessThreshold { get; set; }
        /// <summary>
        /// The multiplier and RunIntactnessThreshold are held as text, not numbers, so whatever
        /// reads them has to parse them first.
        /// </summary>
        public string RunAreaTargetMultiplier { get; set; }
        public AreaTargetType RunAreaTargetType { get; set; }
        public bool RunHandleIsolatedCatchments { get; set; }
        public bool RunOutputUpstreamCatchments { get; set; }
        public bool RunOutputDownstreamCatchments { get; set; }
        public bool RunOutputHydrologyMetrics { get; set; }
        public string OutputDirectory { get; set; }

        //pat file

        public string PATFilename { get; set; }
        public string PATTable { get; set; }
        public string PATAreaLandHeader { get; set; }
        public string PATAreaWaterHeader { get; set; }
        public string PATUIdHeader { get; set; }
        public string PATCatchnumHeader { get; set; }
        public string PATSubSubCodeHeader { get; set; }
        public string PATBasinHeader { get; set; }
        public string PATOrder1Header { get; set; }
        public string PATOrder2Header { get; set; }
        public string PATOrder3Header { get; set; }
        public string PATStreamLengthHeader { get; set; }
        public string PATIntactnessHeader { get; set; }
        public string PATZoneHeader { get; set; }
        public string PATIsolatedHeader { get; set; }

        //nbr file

        public string NbrFilename { get; set; }
        public string NbrTable { get; set; }
        /// <summary>
        /// Column names in the neighbour table: one for the catchment number and one for its
        /// neighbour.
        /// </summary>
        public string NbrCatchnumHeader { get; set; }
        public string NbrNeighbourHeader { get; set; }
    }
}
