/*
 * An exception type for runtime element errors, with the three standard Exception constructors.
 */
using System;

namespace Sollavo.Runtime.Structure.Forms.Client
{
    public class RuntimeElementException : Exception
    {
        public RuntimeElementException()
        {
        }

        public RuntimeElementException(string message)
            : base(message)
        {
        }

        public RuntimeElementException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
