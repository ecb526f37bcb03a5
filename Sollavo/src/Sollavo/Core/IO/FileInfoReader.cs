using System.IO;

namespace Sollavo.Core.IO
{
    /// <summary>
    /// Reads objects from a file by passing a read-only stream of it to a stream reader
    /// </summary>
    /// <typeparam name="TContent">The type of object in the file</typeparam>
    public class FileInfoReader<TContent> : IReader<FileInfo,TContent>
    {
        readonly IReader<Stream, TContent> _reader;

        public FileInfoReader (IReader<Stream, TContent> reader)
        {
            _reader = reader;
        }

        /// <summary>
        /// The file must exist; the stream is opened read-only with read sharing and is closed once
        /// the inner reader returns, so the result must not keep it.
        /// </summary>
        public TContent Read(FileInfo medium)
        {
            using (FileStream stream = medium.Open(FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return _reader.Read(stream);
            }            
        }
    }
}
