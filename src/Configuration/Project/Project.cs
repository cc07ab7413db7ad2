namespace BenchmarkBuilder.Configuration.Project
{
    using System.IO;
    using System.Xml;
    using System.Xml.Serialization;

    /// <summary>
    /// A class which manages the loading, saving and management of the project configuration file.
    /// </summary>
    internal class Project
    {
        #region Properties

        /// <summary>
        /// Gets or sets Root.
        /// </summary>
        public ProjectRoot Root { get; set; }

        /// <summary>
        /// Only the file-reading constructor sets this, so it stays null after the default
        /// constructor or after SaveProject.
        /// </summary>
        public string Filename { get; set; }

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Project"/> class.
        /// </summary>
        public Project()
        {
            // A new project starts with an empty root whose sections are already built, so callers
            // can set values without null checks.
            this.Root = new ProjectRoot();
        }

        /// <summary>
        /// Reading happens inside the constructor, so a missing or malformed file throws here and
        /// no object is returned.
        /// </summary>
        public Project(string filename)
        {
            this.Filename = filename;
            ReadProject(filename);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The read project.
        /// </summary>
        /// <param name="filename">
        /// The file name.
        /// </param>
        public void ReadProject(string filename)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, loading never fetches external entities or DTDs that the file
            // refers to.
            doc.XmlResolver = null;
            doc.Load(filename);
            // Only the first "project" element is read, and if the file has none, indexing it
            // gives null and reading fails.
            XmlNodeReader nodeReader = new XmlNodeReader(doc.GetElementsByTagName("project")[0]);

            XmlSerializer ser = new XmlSerializer(typeof(ProjectRoot));
            this.Root = (ProjectRoot)ser.Deserialize(nodeReader);
            nodeReader.Close();
        }

        /// <summary>
        /// The save project.
        /// </summary>
        /// <param name="filename">
        /// The file name.
        /// </param>
        public void SaveProject(string filename)
        {
            // Any existing file is overwritten. If serializing throws, the writer is not closed
            // and the file may be left partly written.
            TextWriter tw = new StreamWriter(filename);
            XmlSerializer ser = new XmlSerializer(typeof(ProjectRoot));

            // Serializes the project root object.
            ser.Serialize(tw, this.Root);
            tw.Close();
        }

        #endregion
    }
}
