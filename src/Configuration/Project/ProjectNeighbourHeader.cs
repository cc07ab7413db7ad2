namespace BenchmarkBuilder.Configuration.Project
{
    using System.Xml.Serialization;

    /// <summary>
    /// Names of the neighbour table columns that hold the catchment number and the neighbour.
    /// </summary>
    public class ProjectNeighbourHeader
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets CatchnumHeader.
        /// </summary>
        [XmlElement("catchnumheader")]
        public string CatchnumHeader { get; set; }

        /// <summary>
        /// Gets or sets NeighbourHeader.
        /// </summary>
        [XmlElement("neighbourheader")]
        public string NeighbourHeader { get; set; }

        #endregion
    }
}
