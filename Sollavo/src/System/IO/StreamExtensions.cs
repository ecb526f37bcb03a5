namespace System.IO
{
    /// <summary>
    /// Stream helpers used by the storage code.
    /// </summary>
    public static class StreamExtensions
    {
        /// <summary>
        /// The bytes of the stream: all of a MemoryStream, wherever its position; for any other
        /// stream, what is left to read from its position.
        /// </summary>
        public static byte[] GetBytes(this Stream stream)
        {
            if (stream is MemoryStream memory)
                return memory.ToArray();

            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                return copy.ToArray();
            }
        }

        /// <summary>
        /// Copies what is left to read of source into destination.
        /// </summary>
        public static void CopyFrom(this Stream destination, Stream source)
        {
            source.CopyTo(destination);
        }
    }
}
