namespace BenchmarkBuilder.Configuration.Setup
{
    using System.Xml.Serialization;

    /// <summary>
    /// Stores the setup data which is saved / loaded from the setup file.
    /// </summary>
    [XmlRoot(ElementName = "setup")]
    public class SetupRoot
    {
        #region Public Properties

        /// <summary>
        /// Gets / Sets the left position of the form.
        /// </summary>
        [XmlElement("left")]
        public int Left { get; set; }

        /// <summary>
        /// Gets or sets Top.
        /// </summary>
        [XmlElement("top")]
        public int Top { get; set; }

        /// <summary>
        /// Gets / Sets the width value for the form.
        /// </summary>
        [XmlElement("width")]
        public int Width { get; set; }

        /// <summary>
        /// Gets / Sets the height value for the form.
        /// </summary>
        [XmlElement("height")]
        public int Height { get; set; }

        /// <summary>
        /// Gets / Sets the file history.
        /// </summary>
        [XmlElement("recentfiles")]
        public SetupFile RecentFiles { get; set; }

        /// <summary>
        /// Gets / Sets the recent projects.
        /// </summary>
        [XmlElement("recentprojects")]
        public SetupFile RecentProjects { get; set; }

        /// <summary>
        /// Gets / Sets handler setup options.
        /// </summary>
        [XmlElement("handler")]
        public SetupHandler Handler { get; set; }

        /// <summary>
        /// Gets or sets Options.
        /// </summary>
        [XmlElement("options")]
        public SetupOptions Options { get; set; }

        #endregion
        
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SetupRoot"/> class.
        /// </summary>
        public SetupRoot()
        {
            // The recent-file holders are created here, but the lists inside them are not.
            RecentFiles = new SetupFile();
            RecentProjects = new SetupFile();
            this.Handler = new SetupHandler();
            this.Options = new SetupOptions();
        }

        #endregion

    }
}
