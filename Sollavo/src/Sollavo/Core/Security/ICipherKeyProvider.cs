/*
 * Supplies the cipher key as a string.
 */
namespace Sollavo.Core.Security
{
    public interface ICipherKeyProvider
    {
        string GetKey();
    }
}
