namespace BenchmarkBuilder.CombineRanker
{
    /// <summary>
    /// The catchment attribute table.
    /// </summary>
    internal class CatchmentAttributeTable
    {
        /// <summary>
        /// Gets or sets Filename.
        /// </summary>
        public string Filename { get; set; }

        /// <summary>
        /// Gets or sets CatchnumFieldName.
        /// </summary>
        public string CatchnumFieldName { get; set; }

        /// <summary>
        /// Gets or sets AreaLandFieldName.
        /// </summary>
        public string AreaLandFieldName { get; set; }

        /// <summary>
        /// Gets or sets AreaWaterFieldName.
        /// </summary>
        public string AreaWaterFieldName { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CatchmentAttributeTable"/> class.
        /// </summary>
        /// <param name="filename">
        /// The filename.
        /// </param>
        /// <param name="areaLandFieldName">
        /// The area land field name.
        /// </param>
        /// <param name="areaWaterFieldName">
        /// The area water field name.
        /// </param>
        /// <param name="catchnumFieldName">
        /// The catchnum field name.
        /// </param>
        public CatchmentAttributeTable(string filename, string areaLandFieldName, string areaWaterFieldName, string catchnumFieldName)
        {
            // Only the names are stored here. Nothing is read or checked when the table is
            // created.
            this.Filename = filename;
            this.AreaLandFieldName = areaLandFieldName;
            this.AreaWaterFieldName = areaWaterFieldName;
            this.CatchnumFieldName = catchnumFieldName;
        }
    }
}
