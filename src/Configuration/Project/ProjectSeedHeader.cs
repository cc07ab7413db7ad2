namespace BenchmarkBuilder.Configuration.Project
{
    using System.Xml.Serialization;

    /// <summary>
    /// Defines the project seed header names
    /// </summary>
    public class ProjectSeedHeader
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets CatchnumHeader.
        /// </summary>
        [XmlElement("catchnumheader")]
        public string CatchnumHeader { get; set; }

        /// <summary>
        /// Gets or sets ReserveNameHeader.
        /// </summary>
        [XmlElement("reservenameheader")]
        public string ReserveNameHeader { get; set; }

        /// <summary>
        /// Gets or sets AreaTargetHeader.
        /// </summary>
        [XmlElement("areatargetheader")]
        public string AreaTargetHeader { get; set; }

        #endregion
    }
}
