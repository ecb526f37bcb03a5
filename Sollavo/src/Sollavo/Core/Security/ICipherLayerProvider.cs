using System.IO;

namespace Sollavo.Core.Security
{
    /// <summary>
    /// Provides stream encryption and decryption of a stream.
    /// </summary>
    public interface ICipherLayerProvider
    {
        /// <summary>
        /// Wraps the input stream in an encryption or decryption layer.
        /// </summary>
        Stream AddEncryptionLayer(Stream input);
        Stream AddDecryptionLayer(Stream input);
    }
}
