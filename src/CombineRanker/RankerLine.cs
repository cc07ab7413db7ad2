/*
 * Stores one row of a ranker file as properties only. These are its position and name, an area
 * target, and the total and area-weighted intactness for the whole, terrestrial and aquatic parts.
 * It also holds the area target proportion and two catchment lists, one unsorted and one sorted.
 */
using System.Collections.Generic;
using BenchmarkBuilder.Builder;

namespace BenchmarkBuilder.CombineRanker
{
    /// <summary>
    /// A line from a ranker file
    /// </summary>
    internal class RankerLine
    {
        public int Index { get; set; }
        public string Name { get; set; }
        public double AreaTarget { get; set; }
        public double AreaOfWholePB { get; set; }
        public double AreaWeightedIntactnessPB { get; set; }
        public double AreaTerrestrialPB { get; set; }
        public double AreaWeightedIntactnessTerrestrialPB { get; set; }
        public double AreaAquaticPB { get; set; }
        public double AreaWeightedIntactnessAquaticPB { get; set; }
        public double AreaTargetProportion { get; set; }
        public List<CatchmentArea> Catchments { get; set; }
        public List<CatchmentArea> SortedCatchments { get; set; }
    }
}
