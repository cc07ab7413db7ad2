namespace BenchmarkBuilder.Configuration.Project
{
    using System.Xml.Serialization;

    /// <summary>
    /// Neighbour table source and its column headers, as the child of the "neighbour" element in
    /// the project file.
    /// </summary>
    public class ProjectNeighbour
    {
        #region Fields

        /// <summary>
        /// The neighbour table.
        /// </summary>
        private string _nbrTable;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the ProjectNeighbour class.
        /// </summary>
        public ProjectNeighbour()
        {
            // The header is created in advance, so a project file with no "neighbourheader"
            // element still gives a non-null header.
            this.NbrHeader = new ProjectNeighbourHeader();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets NbrFilename.
        /// </summary>
        [XmlElement("neighbourfilename")]
        public string NbrFilename { get; set; }

        /// <summary>
        /// Gets or sets NbrTable.
        /// </summary>
        [XmlElement("neighbourtable")]
        public string NbrTable
        {
            // This is a plain pass-through to the backing field and does no checks.
            get
            {
                return this._nbrTable;
            }

            set
            {
                this._nbrTable = value;
            }
        }

        /// <summary>
        /// Gets or sets NbrHeader.
        /// </summary>
        [XmlElement("neighbourheader")]
        public ProjectNeighbourHeader NbrHeader { get; set; }

        #endregion
    }
}
