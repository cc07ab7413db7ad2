namespace BenchmarkBuilder.CombineRanker {
    using System;

    /// <summary>
    /// The catchment areas.
    /// </summary>
    internal class CatchmentArea : IComparable<CatchmentArea> {
        /// <summary>
        /// Gets or sets AreaLand.
        /// </summary>
        public double AreaLand { get; set; }

        /// <summary>
        /// Gets or sets AreaWater.
        /// </summary>
        public double AreaWater { get; set; }

        /// <summary>
        /// Gets or sets Catchnum.
        /// </summary>
        public int Catchnum { get; set; }

        /// <summary>
        /// Gets or sets Index.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// This is used by the reader, which fills the properties one at a time.
        /// </summary>
        public CatchmentArea() {
        }

        public CatchmentArea(double arealand, double areawater, int cnum) {
            this.AreaLand = arealand;
            this.AreaWater = areawater;
            this.Catchnum = cnum;
        }

        /// <summary>
        /// Ordering uses only Catchnum, so equal numbers compare as equal and their order after
        /// sorting is not defined. A null "other" throws.
        /// </summary>
        public int CompareTo(CatchmentArea other) {
            return Catchnum.CompareTo(other.Catchnum);
        }
    }
}
