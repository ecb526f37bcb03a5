
/*
 * Exposes one compile-time integer constant to storage code.
 */
namespace Sollavo.Core.Storage
{
    public static class StorageConfiguration
    {
        public const int ProductYear = 2023;
    }
}
