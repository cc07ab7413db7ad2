namespace BenchmarkBuilder.Configuration.Project
{
    using System.Xml.Serialization;

    /// <summary>
    /// Contains run parameters for the current project.
    /// </summary>
    public class ProjectRunParameter
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectRunParameter"/> class.
        /// </summary>
        public ProjectRunParameter()
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets ConstructBenchmarks.
        /// </summary>
        [XmlElement("constructbenchmarks")]
        public bool ConstructBenchmarks { get; set; }

        /// <summary>
        /// Gets or sets IntactnessThreshold.
        /// </summary>
        [XmlElement("intactnessthreshold")]
        public string IntactnessThreshold { get; set; }

        /// <summary>
        /// Gets or sets AreaTargetMultiplier.
        /// </summary>
        [XmlElement("areatargetmultiplier")]
        public string AreaTargetMultiplier { get; set; }

        /// <summary>
        /// Gets or sets HandleIsolatedCatchments.
        /// </summary>
        [XmlElement("handleisolatedcatchments")]
        public bool HandleIsolatedCatchments { get; set; }

        /// <summary>
        /// Gets or sets OutputUpstreamCatchments.
        /// </summary>
        [XmlElement("outputupstreamcatchments")]
        public bool OutputUpstreamCatchments { get; set; }

        /// <summary>
        /// Gets or sets OutputDownstreamCatchments.
        /// </summary>
        [XmlElement("outputdownstreamcatchments")]
        public bool OutputDownstreamCatchments { get; set; }

        /// <summary>
        /// Saved as "outputhydrologymetrics". Like the other flags, it reads as false when the
        /// element is missing.
        /// </summary>
        [XmlElement("outputhydrologymetrics")]
        public bool OutputHydrologyMetrics { get; set; }

        /// <summary>
        /// Gets or sets OutputDirectory.
        /// </summary>
        [XmlElement("outputdirectory")]
        public string OutputDirectory { get; set; }

        #endregion
    }
}
