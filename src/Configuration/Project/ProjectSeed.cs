namespace BenchmarkBuilder.Configuration.Project
{
    using System.Xml.Serialization;

    /// <summary>
    /// Contains project seed attributes and properties.
    /// </summary>
    public class ProjectSeed
    {
        #region Fields

        /// <summary>
        /// The seed table.
        /// </summary>
        private string _seedTable;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the ProjectSeed class.
        /// </summary>
        public ProjectSeed()
        {
            // The header is created in advance, so a missing "seedheader" element leaves an empty
            // header rather than null.
            this.SeedHeader = new ProjectSeedHeader();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets SeedFilename.
        /// </summary>
        [XmlElement("seedfilename")]
        public string SeedFilename { get; set; }

        /// <summary>
        /// Gets or sets SeedTable.
        /// </summary>
        [XmlElement("seedtable")]
        public string SeedTable
        {
            // This is a plain pass-through to the backing field and does no checks.
            get
            {
                return this._seedTable;
            }

            set
            {
                this._seedTable = value;
            }
        }

        /// <summary>
        /// Gets or sets SeedType.
        /// </summary>
        [XmlElement("seedtype")]
        public SeedTypes SeedType { get; set; }

        /// <summary>
        /// Gets or sets SeedHeader.
        /// </summary>
        [XmlElement("seedheader")]
        public ProjectSeedHeader SeedHeader { get; set; }

        /// <summary>
        /// Gets or sets AreaTargetType.
        /// </summary>
        [XmlElement("areatargettype")]
        public AreaTargetType AreaTargetType { get; set; }

        #endregion
    }
}
