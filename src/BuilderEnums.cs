/*
 * Shared enumerations for the builder: the kind of area target, the status of a seed, and the kind
 * of seed source.
 */
namespace BenchmarkBuilder
{
    public enum AreaTargetType
    {
        Land,
        Water,
        LandWater
    }

    public enum SeedAttributes
    {
        NonExistent,
        BelowThreshold,
        AllWater,
        Streamed,
        Unstreamed
    }

    public enum SeedTypes
    {
        Catchment,
        Reserve
    }
}
