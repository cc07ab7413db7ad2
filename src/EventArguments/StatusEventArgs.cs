namespace BenchmarkBuilder.EventArguments
{
    using System;

    /// <summary>
    /// The status event args.
    /// </summary>
    public class StatusEventArgs : EventArgs
    {
        #region Properties

        /// <summary>
        /// Gets or sets Status.
        /// </summary>
        public string Status { get; set; }

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="StatusEventArgs"/> class.
        /// </summary>
        /// <param name="text">
        /// The text.
        /// </param>
        public StatusEventArgs(string text)
        {
            // Status keeps a public setter, so a handler can rewrite the text before later
            // handlers see it.
            this.Status = text;
        }

        #endregion
    }
}
