/*
 * Carries the overlap threshold, overlap type and area type that each duplicate-removal background
 * worker reads when it starts.
 */
namespace BenchmarkBuilder.CombineRanker
{
    internal class RankerFileDuplicateRemoverArg
    {
        public RankerLine SourceRankerLine { get; set; }
        public double OverlapPercent { get; set; }
        public OverlapType OverlapType { get; set; }
        public AreaType AreaType { get; set; }
        public int NumberOfBackgroundWorkers { get; set; }
    }
}
