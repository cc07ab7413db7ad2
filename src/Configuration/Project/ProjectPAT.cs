namespace BenchmarkBuilder.Configuration.Project
{
    using System.Xml.Serialization;

    /// <summary>
    /// Polygon attribute table source and its column headers, stored under the "polygonattribute"
    /// element.
    /// </summary>
    public class ProjectPAT
    {
        #region Fields

        /// <summary>
        /// The polygon attribute table.
        /// </summary>
        private string _patTable;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the ProjectPAT class.
        /// </summary>
        public ProjectPAT()
        {
            // The header is created in advance, so a missing "polygonattributeheader" element
            // still leaves a usable object.
            this.PATHeader = new ProjectPATHeader();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets PATFilename.
        /// </summary>
        [XmlElement("polygonattributefilename")]
        public string PATFilename { get; set; }

        /// <summary>
        /// Gets or sets PATTable.
        /// </summary>
        [XmlElement("polygonattributetable")]
        public string PATTable
        {
            // This is a plain pass-through to the backing field and does no checks.
            get
            {
                return this._patTable;
            }

            set
            {
                this._patTable = value;
            }
        }

        /// <summary>
        /// Gets or sets PATHeader.
        /// </summary>
        [XmlElement("polygonattributeheader")]
        public ProjectPATHeader PATHeader { get; set; }

        #endregion
    }
}
