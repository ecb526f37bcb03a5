/*
 * Encrypts and decrypts whole byte arrays, one call for each direction.
 */
namespace Sollavo.Core.Security
{
    public interface ICipherAlgorithm
    {
        byte[] EncryptToBytes(byte[] plainTextBytes);
        byte[] DecryptToBytes(byte[] cipherTextBytes);
    }
}
