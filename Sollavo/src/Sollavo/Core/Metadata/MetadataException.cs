/*
 * Raised for metadata lookups that cannot be satisfied, such as a missing key or an unregistered
 * name.
 */
using System;

namespace Sollavo.Core.Metadata
{
    public class MetadataException : Exception
    {
        public MetadataException(string message) : base(message)
        {
        }
    }
}
