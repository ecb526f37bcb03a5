using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace Sollavo.Core.Text.Replacement {
    /// <summary>
    /// Exception thrown by <see cref="TokenReplacement"/> during 
    /// string processing for tokens.
    /// </summary>
    [Serializable]
    public class TokenReplacementException : Exception {
        /// <summary>
        /// Constructs a new exception.
        /// </summary>
        public TokenReplacementException() {
        }

        /// <summary>
        /// Constructs a new exception.
        /// </summary>
        /// <param name="message">Exception message.</param>
        public TokenReplacementException(string message)
            : base(message) {
        }

        /// <summary>
        /// Constructs a new exception.
        /// </summary>
        /// <param name="message">Exception message.</param>
        /// <param name="args">Exception message args passed to 
        /// String.Format.</param>
        public TokenReplacementException(string message, params object[] args)
            : base(String.Format(CultureInfo.CurrentCulture, message, args)) {
        }

        /// <summary>
        /// Constructs a new exception.
        /// </summary>
        /// <param name="message">Exception message.</param>
        /// <param name="inner">Inner exception.</param>
        public TokenReplacementException(string message, Exception inner)
            : base(message, inner) {
        }

        /// <summary>
        /// Constructs a new exception.
        /// </summary>
        /// <param name="message">Exception message.</param>
        /// <param name="inner">Inner exception.</param>
        /// <param name="args">Exception message args.</param>
        public TokenReplacementException(string message, Exception inner, params object[] args)
            : base(String.Format(CultureInfo.CurrentCulture, message, args), inner) {
        }

        ///<summary>
        /// Initializes a new instance of the <see cref="TokenReplacementException"/> class with serialized data.
        ///</summary>
        ///<param name="info">The <see cref="SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        ///<param name="context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>
        ///<exception cref="ArgumentNullException">The <paramref name="info"/> parameter is null.</exception>
        ///<exception cref="SerializationException">The class name is null or <see cref="Exception.HResult"/> is zero (0).</exception>
        protected TokenReplacementException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
    }
}
