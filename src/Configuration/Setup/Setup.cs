namespace BenchmarkBuilder.Configuration.Setup {
    using System.Windows.Forms;
    using System.IO;
    using System.Xml;
    using System.Xml.Serialization;

    /// <summary>
    /// The setup.
    /// </summary>
    public class Setup {
        #region Public Properties

        /// <summary>
        /// Gets or sets Root.
        /// </summary>
        public SetupRoot Root { get; set; }

        /// <summary>
        /// Gets or sets Filename.
        /// </summary>
        public string Filename { get; private set; }

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Setup"/> class.
        /// </summary>
        public Setup() {
            // A setup made this way has no Filename, so it can only be saved when a path is passed
            // to SaveSetup.
            this.Root = new SetupRoot();
        }

        /// <summary>
        /// Initializes a new instance of the Setup class.
        /// </summary>
        /// <param name="filename">
        /// The file name.
        /// </param>
        public Setup(string filename) {
            this.Filename = filename;
            // A root is created before reading, because when the file is missing the defaults are
            // written into this object.
            this.Root = new SetupRoot();
            this.ReadSetup(this.Filename);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The read setup.
        /// </summary>
        /// <param name="filename">
        /// The file name.
        /// </param>
        public void ReadSetup(string filename) {
            // When the file is missing, a default file is created and saved, so later runs take
            // the read branch.
            if (File.Exists(filename)) {
                XmlDocument doc = new XmlDocument();
                // With no resolver, loading never fetches external entities or DTDs that the file
                // refers to.
                doc.XmlResolver = null;
                doc.Load(filename);
                // Only the first "setup" element is deserialized, and a file without one fails
                // here.
                XmlNodeReader nodeReader = new XmlNodeReader(doc.GetElementsByTagName("setup")[0]);

                XmlSerializer ser = new XmlSerializer(typeof(SetupRoot));
                this.Root = (SetupRoot)ser.Deserialize(nodeReader);
                nodeReader.Close();
            } else {
                // Setup some default values
                this.Root.Width = 690;
                this.Root.Height = 715;
                // This centres the window on the primary screen. For example, on a 1920-pixel-wide
                // screen: 960 - 345 = 615.
                int screenLeft = (Screen.PrimaryScreen.Bounds.Width / 2) - (this.Root.Width / 2);
                int screenTop = (Screen.PrimaryScreen.Bounds.Height / 2) - (this.Root.Height / 2);

                // The offset is used only if it falls inside the screen. On a screen smaller than
                // the window it goes negative, and Left keeps its default of 0.
                if ((screenLeft > 0) && (screenLeft < Screen.PrimaryScreen.Bounds.Width)) {
                    this.Root.Left = screenLeft;
                }

                if ((screenTop > 0) && (screenTop < Screen.PrimaryScreen.Bounds.Height)) {
                    this.Root.Top = screenTop;
                }

                // The defaults are written at once, so a missing file is never seen as missing
                // again.
                this.SaveSetup(filename);
            }
        }

        /// <summary>
        /// The save setup.
        /// </summary>
        /// <param name="filename">
        /// The file name.
        /// </param>
        public void SaveSetup(string filename) {
            // Any existing file is overwritten. If serializing throws, the writer is not closed.
            TextWriter tw = new StreamWriter(filename);
            XmlSerializer ser = new XmlSerializer(typeof(SetupRoot));

            // Serializes the setup root object.
            ser.Serialize(tw, this.Root);
            tw.Close();
        }

        #endregion
    }
}
