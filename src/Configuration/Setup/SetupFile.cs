namespace BenchmarkBuilder.Configuration.Setup
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// contains a list of filenames.
    /// </summary>
    public class SetupFile
    {
        #region Fields

        /// <summary>
        /// The files.
        /// </summary>
        private List<string> _files;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets Files.
        /// </summary>
        [XmlElement("file")]
        public List<string> Files
        {
            // Stays null until set or loaded, because SetupFile does not create its list. An empty
            // recent list may deserialize as null.
            get
            {
                return this._files;
            }

            set
            {
                this._files = value;
            }
        }

        #endregion
    }
}
