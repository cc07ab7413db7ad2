namespace BenchmarkBuilder.Configuration.Setup
{
    using System.Xml.Serialization;
    using BenchmarkBuilder.Handler;

    /// <summary>
    /// Defines the handler related setup options.
    /// </summary>
    public class SetupHandler
    {
        #region Public Properties

        /// <summary>
        /// Gets / Sets The Benchmark Level Intactness value.
        /// </summary>
        [XmlElement("benchmarklevelintactness")]
        public string BenchmarkLevelIntactness { get; set; }

        /// <summary>
        /// Gets / Sets The Area Target Proportion value (0 - 100%).
        /// </summary>
        [XmlElement("areatargetproportion")]
        public string AreaTargetProportion { get; set; }

        /// <summary>
        /// Gets or sets BenchmarkIdentifier.
        /// </summary>
        [XmlElement("benchmarkidentifier")]
        public string BenchmarkIdentifier { get; set; }
        
        /// <summary>
        /// Gets / Sets if the uniqueness feature is enabled / disabled.
        /// </summary>
        [XmlElement("uniquenessenabled")]
        public bool UniquenessEnabled { get; set; }

        /// <summary>
        /// Gets or sets UniquenessComparisonType.
        /// </summary>
        [XmlElement("uniquenesscomparisontype")]
        public UniquenessComparisonTypes UniquenessComparisonType { get; set; }

        /// <summary>
        /// Gets or sets UniquenessByType.
        /// </summary>
        [XmlElement("uniquenessbytype")]
        public UniquenessByTypes UniquenessByType { get; set; }

        /// <summary>
        /// Gets / Sets the Unique Percentages.
        /// </summary>
        [XmlElement("uniquepercentages")]
        public string UniquePercentages { get; set; }

        /// <summary>
        /// Gets / Sets if the summary feature is enabled / disabled.
        /// </summary>
        [XmlElement("summaryenabled")]
        public bool SummaryEnabled { get; set; }

        /// <summary>
        /// Gets / Sets the Summary Intactness Values.
        /// </summary>
        [XmlElement("summaryintactnessvalues")]
        public string SummaryIntactnessValues { get; set; }

        /// <summary>
        /// Gets / Sets the Summary Area Target Proportions.
        /// </summary>
        [XmlElement("summaryareatargetproportions")]
        public string SummaryAreaTargetProportions { get; set; }

        #endregion
    }
}
