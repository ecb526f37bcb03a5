using System.IO;

namespace Sollavo.Core.IO
{
    /// <summary>
    /// Writes objects to a file by passing a writable stream of it to a stream writer
    /// </summary>
    /// <typeparam name="TContent">The type of object in the file</typeparam>
    public class FileInfoWriter<TContent> : IWriter<FileInfo, TContent>
    {
        readonly IWriter<Stream, TContent> _writer;

        public FileInfoWriter(IWriter<Stream, TContent> writer)
        {
            _writer = writer;
        }

        public void Write(FileInfo medium, TContent content)
        {
            // FileMode.Create creates the file or truncates an existing one, so no old bytes
            // remain after the new content.
            using (FileStream stream = medium.Open(FileMode.Create, FileAccess.Write))
            {
                _writer.Write(stream, content);
            }
        }
    }
}
