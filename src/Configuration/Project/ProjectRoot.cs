namespace BenchmarkBuilder.Configuration.Project
{
    using System.Xml.Serialization;

    /// <summary>
    /// The project root.
    /// </summary>
    [XmlRoot(ElementName = "project")]
    public class ProjectRoot
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectRoot"/> class.
        /// </summary>
        public ProjectRoot()
        {
            // Every section is created here, so a project file that leaves out a section still
            // deserializes with a non-null default. Without this, callers would need null checks
            // on each section.
            this.ProjectPAT = new ProjectPAT();
            this.ProjectNbr = new ProjectNeighbour();
            this.ProjectSeed = new ProjectSeed();
            this.ProjectRunParameter = new ProjectRunParameter();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets Name.
        /// </summary>
        [XmlElement("name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets ProjectPAT.
        /// </summary>
        [XmlElement("polygonattribute")]
        public ProjectPAT ProjectPAT { get; set; }

        /// <summary>
        /// Gets or sets ProjectNbr.
        /// </summary>
        [XmlElement("neighbour")]
        public ProjectNeighbour ProjectNbr { get; set; }

        /// <summary>
        /// Gets or sets ProjectSeed.
        /// </summary>
        [XmlElement("seed")]
        public ProjectSeed ProjectSeed { get; set; }

        /// <summary>
        /// Gets or sets ProjectRunParameter.
        /// </summary>
        [XmlElement("runparameter")]
        public ProjectRunParameter ProjectRunParameter { get; set; }

        #endregion
    }
}
