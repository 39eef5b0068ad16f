using System;
using System.Runtime.Serialization;

namespace TORVARO
{
    /// <summary>
    /// Represents an exception of monikers.
    /// </summary>
    [Serializable]
    public class NullMonikerException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NullMonikerException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public NullMonikerException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NullMonikerException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The object that holds the serialized object data.</param>
        /// <param name="context">The contextual information about the source or destination.</param>
        protected NullMonikerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
