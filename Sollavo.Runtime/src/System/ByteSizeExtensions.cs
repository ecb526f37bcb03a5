namespace System
{
    /// <summary>
    /// Byte counts written in binary units, as in 512.MiB().
    /// </summary>
    public static class ByteSizeExtensions
    {
        /// <summary>
        /// The number of bytes in the given number of mebibytes (1024 * 1024 bytes each).
        /// </summary>
        public static long MiB(this int mebibytes)
        {
            return mebibytes * 1024L * 1024L;
        }
    }
}
