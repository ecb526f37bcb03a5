namespace Sollavo.Core.Storage
{
    /// <summary>
    /// Path helpers for the file and zip storages.
    /// </summary>
    public static class StoragePathExtensions
    {
        /// <summary>
        /// Whether the folder exists; a bad or inaccessible path gives false rather than an error.
        /// </summary>
        public static bool SafeExists(this string path)
        {
            return DirectoryEx.SafeExists(path);
        }
    }
}
