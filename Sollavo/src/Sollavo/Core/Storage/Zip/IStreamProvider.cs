using System.IO;

namespace Sollavo.Core.Storage.Zip
{
    /// <summary>
    /// Hands out a stored stream by key; a missing key gives null.
    /// </summary>
    public interface IStreamProvider
    {
        Stream GetStream(string key);
    }
}
