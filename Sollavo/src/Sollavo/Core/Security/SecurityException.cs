using System;

namespace SOLLAVO.Core.Security
{
    /// <summary>A security rule refused an operation.</summary>
    public class SecurityException : Exception
    {
        public SecurityException(string message) : base(message)
        {
        }
    }
}
