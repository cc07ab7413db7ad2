namespace BenchmarkBuilder.Configuration.Setup
{
    using System.Xml.Serialization;

    /// <summary>
    /// Defines the various run time options.
    /// </summary>
    public class SetupOptions
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SetupOptions"/> class.
        /// </summary>
        public SetupOptions()
        {
            // Both option groups exist even when the setup file has no "options" content, so a
            // missing element gives default values (0 workers, logging off) rather than null.
            this.Performance = new SetupOptionsPerformance();
            this.Debug = new SetupOptionsDebug();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Performance options.
        /// </summary>
        [XmlElement("performance")]
        public SetupOptionsPerformance Performance { get; set; }

        /// <summary>
        /// Debug options.
        /// </summary>
        [XmlElement("debug")]
        public SetupOptionsDebug Debug { get; set; }

        #endregion
    }

    /// <summary>
    /// Defines the optional debugging setup options.
    /// </summary>
    public class SetupOptionsDebug
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets EnableLogging.
        /// </summary>
        [XmlElement("enablelogging")]
        public bool EnableLogging { get; set; }

        #endregion
    }

    /// <summary>
    /// Defines the optional performance setup options.
    /// </summary>
    public class SetupOptionsPerformance
    {
        #region Public Properties

        /// <summary>
        /// Number of background workers.
        /// </summary>
        [XmlElement("numberofbackgroundworkers")]
        public int NumberOfBackgroundWorkers { get; set; }

        #endregion
    }
}
