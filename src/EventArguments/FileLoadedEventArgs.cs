namespace BenchmarkBuilder.EventArguments
{
    using System;

    /// <summary>
    /// The file loaded event args.
    /// </summary>
    public class FileLoadedEventArgs : EventArgs
    {
        #region Properties

        /// <summary>
        /// Gets NumberOfLines.
        /// </summary>
        public int NumberOfLines { get; private set; }

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FileLoadedEventArgs"/> class.
        /// </summary>
        /// <param name="lines">
        /// The lines.
        /// </param>
        public FileLoadedEventArgs(int lines)
        {
            // The count is fixed at construction, because the setter is private and handlers can
            // only read it.
            this.NumberOfLines = lines;
        }

        #endregion
    }
}
