using Sollavo.Core.Values;
using Sollavo.Core.IO;

namespace System.IO
{
    /// <summary>
    /// Describes an interface that will return Variant values from an input stream.
    /// </summary>
    public interface IRawValueReader
    {
        /// <summary>
        /// Returns a Variant value from a stream
        /// </summary>
        /// <param name="reader">The reader to use</param>
        /// <returns>The Variant value from the stream.</returns>
        Variant ReadVariant(RuntimeBinaryReader reader);
    }
}
