/*
 * Exception for data that does not match the Delphi layouts; the reader throws it when a string
 * buffer's length byte exceeds the field size.
 */
using System;
using System.Runtime.Serialization;
using System.Globalization;

namespace Sollavo.Core.IO.Delphi
{
    /// <summary>
    /// A custom exception class for exceptions when interopping with Delphi.
    /// </summary>
    [Serializable]
    public class DelphiInteropException : Exception
    {
        public DelphiInteropException() { }

        public DelphiInteropException(string message) : base(message) { }

        /// <summary>
        /// The message is a format string filled from args using the current culture, as the reader
        /// does with the two lengths.
        /// </summary>
        public DelphiInteropException(string message, params object[] args) : base (string.Format(CultureInfo.CurrentCulture, message, args)) { }

        public DelphiInteropException(string message, Exception inner) : base(message, inner) { }

        public DelphiInteropException(string message, Exception inner, params object[] args) : base(string.Format(CultureInfo.CurrentCulture, message, args), inner) { }

        protected DelphiInteropException(SerializationInfo info, StreamingContext context): base(info, context) { }

    }
}
