namespace BenchmarkBuilder.EventArguments
{
    using System;

    /// <summary>
    /// The progress event args.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        #region Properties

        /// <summary>
        /// Gets Progress.
        /// </summary>
        public int Progress { get; private set; }

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressEventArgs"/> class.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        public ProgressEventArgs(int value)
        {
            // The value is kept as given, with no range check, so any integer reaches the handler.
            this.Progress = value;
        }

        #endregion
    }
}
