/*
 * Export entry points: BuildExcel forwards to Office.BuildExcel, and GenerateStreamFromString
 * turns a string into a readable in-memory stream.
 */
using System.IO;
using System.Data.SqlTypes;
using System.Drawing;
using System.Data.SqlClient;
using System.Net.Http;
using Image = System.Drawing.Image;
using Rectangle = System.Drawing.Rectangle;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Common;
using System.Drawing.Imaging;

namespace SOLLAVO.Core.Export
{
    public class PDF {
        public static void BuildExcel(string html, ExportSettings settings, ContextRequest contextRequest) {
            Office.BuildExcel(html, settings, contextRequest);
        }
        /// <summary>
        /// Writes the string through a StreamWriter, which uses UTF-8 by default, and returns the
        /// underlying MemoryStream. The writer is not disposed, because disposing it would also
        /// close the stream.
        /// </summary>
        public static System.IO.Stream GenerateStreamFromString(string s)
        {
            var stream = new MemoryStream();
            var writer = new StreamWriter(stream);
            writer.Write(s);
            writer.Flush();
            // Rewinds to the start so the caller reads from the first byte, not from the end where
            // writing stopped.
            stream.Position = 0;
            return stream;
        }

        public static float? AddHeaderTable(object document, int page)
        {
                return null;
        }
        public static void BuildPDF(string html, ExportSettings settings, ContextRequest contextRequest)
        {

            

        }
        public static byte[] BuildPDFToBytes(string html, ExportSettings settings, ContextRequest contextRequest) {
            MemoryStream ms = new MemoryStream();
            return null;
        }
    }
}
