namespace BenchmarkBuilder.Configuration.Project
{
    using System.Xml.Serialization;

    /// <summary>
    /// Column names in the polygon attribute table. Each value must match a header in the data file
    /// exactly, because a name that does not match makes the reader throw a HeaderException. The
    /// XML element names are part of the saved file format, so renaming them makes older project
    /// files load these values as null.
    /// </summary>
    public class ProjectPATHeader
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets AreaLandHeader.
        /// </summary>
        [XmlElement("arealandheader")]
        public string AreaLandHeader { get; set; }

        /// <summary>
        /// Gets or sets AreaWaterHeader.
        /// </summary>
        [XmlElement("areawaterheader")]
        public string AreaWaterHeader { get; set; }

        /// <summary>
        /// Gets or sets UIdHeader.
        /// </summary>
        [XmlElement("uidheader")]
        public string UIdHeader { get; set; }

        /// <summary>
        /// Gets or sets CatchnumHeader.
        /// </summary>
        [XmlElement("catchnumheader")]
        public string CatchnumHeader { get; set; }

        /// <summary>
        /// Gets or sets SubSubCodeHeader.
        /// </summary>
        [XmlElement("subsubcodeheader")]
        public string SubSubCodeHeader { get; set; }

        /// <summary>
        /// Gets or sets BasinHeader.
        /// </summary>
        [XmlElement("basinheader")]
        public string BasinHeader { get; set; }

        /// <summary>
        /// Gets or sets Order1Header.
        /// </summary>
        [XmlElement("order1header")]
        public string Order1Header { get; set; }

        /// <summary>
        /// Gets or sets Order2Header.
        /// </summary>
        [XmlElement("order2header")]
        public string Order2Header { get; set; }

        /// <summary>
        /// Gets or sets Order3Header.
        /// </summary>
        [XmlElement("order3header")]
        public string Order3Header { get; set; }

        /// <summary>
        /// Gets or sets StreamLengthHeader.
        /// </summary>
        [XmlElement("streamlengthheader")]
        public string StreamLengthHeader { get; set; }

        /// <summary>
        /// Gets or sets IntactnessHeader.
        /// </summary>
        [XmlElement("intactnessheader")]
        public string IntactnessHeader { get; set; }

        /// <summary>
        /// Gets or sets ZoneHeader.
        /// </summary>
        [XmlElement("zoneheader")]
        public string ZoneHeader { get; set; }

        /// <summary>
        /// Gets or sets IsolatedHeader.
        /// </summary>
        [XmlElement("isolatedheader")]
        public string IsolatedHeader { get; set; }

        #endregion
    }
}
