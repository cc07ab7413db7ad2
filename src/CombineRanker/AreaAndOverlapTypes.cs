/*
 * These are area and overlap choices with explicit integer values. Combined land-water is zero
 * here.
 */
namespace BenchmarkBuilder.CombineRanker
{
    public enum AreaType
    {
        LandWaterAreaType = 0,
        LandAreaType = 1,
        WaterAreaType = 2
    }

    public enum OverlapType
    {
        ByCount = 0,
        ByArea = 1
    }
}
