/*
 * Saves an item to a stream and loads one back from a stream.
 */
using System.IO;

namespace Sollavo.Core.Serialization
{
    public interface ISerializer<T>
    {
        void Save(Stream stream, T item);
        T Load(Stream stream);
    }
}
