using System.IO;

namespace Sollavo.Core.Storage.Zip
{
    /// <summary>
    /// Takes a stream and stores it under a key.
    /// </summary>
    public interface IStreamConsumer
    {
        void PutStream(string key, Stream stream);
    }
}
