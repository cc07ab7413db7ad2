namespace BenchmarkBuilder.Exceptions
{
    using System;

    /// <summary>
    /// An exception relating to file opening.
    /// </summary>
    [Serializable]
    public class FileOpenException : ApplicationException
    {
        /// <summary>
        /// Initializes a new instance of the FileOpenException class.
        /// </summary>
        public FileOpenException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the FileOpenException class.
        /// </summary>
        /// <param name="message">
        /// A message describing the exception.
        /// </param>
        public FileOpenException(string message)
            : base(message)
        {
            // String passed to the ApplicationException constructor is the Message property value.
        }

        /// <summary>
        /// Initializes a new instance of the FileOpenException class.
        /// </summary>
        /// <param name="message">
        /// A message describing the exception.
        /// </param>
        /// <param name="inner">
        /// The inner exception.
        /// </param>
        public FileOpenException(string message, Exception inner)
            : base(message, inner)
        {
            // String passed to the ApplicationException constructor is the Message
            // property value. The inner exception passed to the constructor is available
            // through the InnerException property.
        }

        /// <summary>
        /// Constructor needed for serialization when exception propagates from a
        /// remoting server to the client.
        /// </summary>
        /// <param name="info">
        /// Serialization info.
        /// </param>
        /// <param name="context">
        /// Streaming context.
        /// </param>
        protected FileOpenException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            // This constructor is called when the exception is being de-serialized on the
            // client from the stream. A stream is passed to this constructor.
        }
    }
}
