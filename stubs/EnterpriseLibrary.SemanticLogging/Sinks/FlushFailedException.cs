// A stand-in for FlushFailedException of EnterpriseLibrary.SemanticLogging, which no registry here serves.
using System;

namespace Microsoft.Practices.EnterpriseLibrary.SemanticLogging.Sinks
{
    /// <summary>
    /// A flush could not publish every buffered entry.
    /// </summary>
    public class FlushFailedException : Exception
    {
        public FlushFailedException()
            : base("The flush operation could not publish all buffered entries.")
        {
        }

        public FlushFailedException(string message)
            : base(message)
        {
        }

        public FlushFailedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
