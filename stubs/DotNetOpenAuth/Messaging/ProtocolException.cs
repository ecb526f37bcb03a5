// A stand-in for DotNetOpenAuth's ProtocolException (library DotNetOpenAuth, which no registry here serves).
using System;

namespace DotNetOpenAuth.Messaging
{
    /// <summary>
    /// An OAuth exchange failed: the server refused the request, answered with no usable message,
    /// or could not be reached. An error status or a transport failure is the inner WebException
    /// (with an error status, its Response holds the server's answer).
    /// </summary>
    public class ProtocolException : Exception
    {
        public ProtocolException(string message) : base(message)
        {
        }

        public ProtocolException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
