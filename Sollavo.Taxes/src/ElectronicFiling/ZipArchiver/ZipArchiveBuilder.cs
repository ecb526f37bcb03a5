using System;
using System.IO;
using Sollavo.Utilities.Archiver.Zip;

namespace Sollavo.Taxes.ElectronicFiling.ZipArchiver
{
    /// <summary>
    /// ZipArchiveBuilder
    /// </summary>
    public class ZipArchiveBuilder : IZipArchiveBuilder, IDisposable
    {
        /// <summary>
        /// Entries are written into zipStream; the archive must be closed before the stream holds a
        /// complete zip.
        /// </summary>
        private ArchiveBuilderZip         zipArchive;
        private MemoryStream              zipStream;
        /// <summary>
        /// Set once the archive has been closed, so ToBytes and ToStream can be called repeatedly
        /// without closing twice.
        /// </summary>
        private bool                      closed;

        #region Constructor

        /// <summary>
        /// ZipArchiveBuilder constructor
        /// </summary>
        public ZipArchiveBuilder()
        {
            this.zipStream  = new MemoryStream();
            this.zipArchive = new ArchiveBuilderZip(this.zipStream);
        }
        #endregion Constructor

        /// <summary>
        /// Add Document
        /// </summary>
        /// <param name="filename">filename</param>
        /// <param name="stream">stream</param>
        public void Add(string filename, Stream stream)
        {
            this.zipArchive.Add(filename, stream);
        }
        
        /// <summary>
        /// Add Document by bytes
        /// </summary>
        /// <param name="filename">filename</param>
        /// <param name="bytes">bytes</param>
        public void Add(string filename, byte[] bytes)
        {
            // The wrapping MemoryStream is never disposed here; the bytes are shared, not copied.
            this.zipArchive.Add(filename, new MemoryStream(bytes));
        }


        /// <summary>
        /// Convert to bytes
        /// </summary>
        /// <returns>Convert result</returns>
        public byte[] ToBytes()
        {
            // Closing first writes out the archive's remaining data; after this no more entries
            // can be added.
            this.CloseZipArchive();

            byte[] bytes = new byte[this.zipStream.Length];
            this.zipStream.Position = 0;
            // A single Read is enough because a MemoryStream returns all requested bytes; archives
            // over 2 GB would overflow the int cast.
            this.zipStream.Read(bytes, 0, (int)this.zipStream.Length);

            return bytes;
        }


        /// <summary>
        /// Byte count
        /// </summary>
        /// <returns>Byte count</returns>
        public long ByteCount()
        {
            // Before ToBytes or ToStream closes the archive, this length may not include the
            // archive's final data.
            return this.zipStream.Length;
        }

        /// <summary>
        /// Close the stream.
        /// </summary>
        private void CloseZipArchive()
        {
            if (!this.closed)
            {
                this.zipArchive.Close();
                this.closed = true;
            }
        }

        /// <summary>
        /// Converts to stream.
        /// </summary>
        /// <returns>a stream of the concatenation of streams in the list</returns>
        public Stream ToStream()
        {
            CloseZipArchive();

            this.zipStream.Position = 0;
            // The builder's own stream is returned, not a copy; disposing the builder also
            // disposes it.
            return this.zipStream;
        }

        /// <summary>
        /// Dispose ZipArchiveBuilder
        /// </summary>
        public void Dispose()
        {
            this.zipStream.Dispose();
        }
    }
}
