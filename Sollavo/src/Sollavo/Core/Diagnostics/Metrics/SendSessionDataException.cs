/*
 * Exception EventMetricService throws when packaging or mailing session data fails, wrapping the
 * cause.
 */
using System;

namespace Sollavo.Core.Diagnostics.Metrics
{
    public class SendSessionDataException : Exception
    {
        public SendSessionDataException()
        {
        }

        public SendSessionDataException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
