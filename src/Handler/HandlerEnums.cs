/*
 * Enumerations for handler settings: the direction of a column file, and how uniqueness is
 * measured and compared.
 */
namespace BenchmarkBuilder.Handler
{
    public enum ColumnFileType
    {
        Upstream,
        Downstream
    }

    public enum UniquenessByTypes
    {
        Count,
        Area,
        Unknown
    }

    public enum UniquenessComparisonTypes
    {
        Paired,
        Cumulative,
        Unknown
    }
}
