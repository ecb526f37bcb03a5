namespace System.IO
{
    /// <summary>
    /// File helpers used by the storage code.
    /// </summary>
    public static class FileInfoExtensions
    {
        /// <summary>
        /// Opens the file for reading, letting others read it too; false (and no stream) when it
        /// cannot be opened now, e.g. while another process writes it or before it exists, so a
        /// caller can try again.
        /// </summary>
        public static bool TryOpen(this FileInfo file, out Stream stream)
        {
            try
            {
                stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
                return true;
            }
            catch (IOException)
            {
                stream = null;
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                stream = null;
                return false;
            }
        }
    }
}
