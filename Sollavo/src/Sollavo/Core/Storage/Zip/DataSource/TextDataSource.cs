/*
 * Supplies a string to SharpZipLib as a new in-memory stream on each request, encoded with
 * StreamWriter's default UTF-8 and rewound to the start.
 */
using ICSharpCode.SharpZipLib.Zip;
using System.IO;

namespace Sollavo.Core.Storage.Zip.DataSource
{
    public class TextDataSource : IStaticDataSource
    {
        private readonly string _text;

        public TextDataSource(string text)
        {
            _text = text;
        }

        public Stream GetSource()
        {
            var stream = new MemoryStream();
            var writer = new StreamWriter(stream);
            writer.Write(_text);
            writer.Flush();

            stream.Position = 0;

            return stream;
        }
    }
}
