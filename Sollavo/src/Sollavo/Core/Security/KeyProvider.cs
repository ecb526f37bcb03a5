/*
 * Delegate that returns key bytes from a pass phrase, a key size, an iteration count and salt
 * bytes.
 */
namespace Sollavo.Core.Security
{
    internal delegate byte[] KeyProvider(string passPhrase, int keySize, int passwordIterations, byte[] saltValueBytes);
}
