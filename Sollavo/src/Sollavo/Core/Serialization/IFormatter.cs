/*
 * Adds typed Write and Read over a stream to the untyped System.Runtime.Serialization.IFormatter.
 */
using System.IO;
using System.Runtime.Serialization;

namespace Sollavo.Core.Serialization
{
    public interface IFormatter<T> : IFormatter
    {
        void Write(Stream serializationStream, T obj);
        T Read(Stream serializationStream);
    }
}
