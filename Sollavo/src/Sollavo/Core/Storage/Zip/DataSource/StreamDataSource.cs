/*
 * Supplies a wrapped stream to SharpZipLib as a static data source, flushing it and rewinding it
 * to the start on each request.
 */
using ICSharpCode.SharpZipLib.Zip;
using System.IO;

namespace Sollavo.Core.Storage.Zip.DataSource
{
    public class StreamDataSource : IStaticDataSource
    {
        private readonly Stream _stream;

        public StreamDataSource(Stream stream)
        {
            _stream = stream;
        }

        public Stream GetSource()
        {
            _stream.Flush();
            _stream.Position = 0;
            return _stream;
        }
    }
}
