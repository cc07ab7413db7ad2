namespace BenchmarkBuilder.Exceptions
{
    using System;

    /// <summary>A data source missing exception</summary>
    [Serializable]
    public class DataProviderMissingException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the DataProviderMissingException class
        /// </summary>
        public DataProviderMissingException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the DataProviderMissingException class
        /// </summary>
        /// <param name="message">A message describing the exception</param>
        public DataProviderMissingException(string message)
            : base(message)
        { }

        /// <summary>
        /// Initializes a new instance of the DataProviderMissingException class
        /// </summary>
        /// <param name="message">A message describing the exception</param>
        /// <param name="inner">The inner exception</param>
        public DataProviderMissingException(string message, Exception inner)
            : base(message, inner)
        { }

        /// <summary>
        /// Constructor needed for serialization when exception propagates from a remoting server to the client.
        /// </summary>
        /// <param name="info">Serialization info</param>
        /// <param name="context">Streaming context</param>
        protected DataProviderMissingException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        { }
    }
}
