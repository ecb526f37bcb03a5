/*
 * Converts a legacy return, given as a file or a stream, into XML by loading it, converting it
 * with a map file and saving the result into a destination stream, all through the inherited
 * interop calls. The formset overloads write that XML into a memory stream, rewind it and parse it
 * with LegacyBrasarenDeltaReader. They then rebuild each form's master id with the context's tax
 * year. Every conversion first refuses to run in a 64-bit process.
 */
using System;
using System.IO;
using System.Linq;
using Sollavo.Core;
using Sollavo.Runtime.Structure.Forms.Masters;

namespace Sollavo.Runtime.Structure.Forms.Data.LegacyBrasarenSerialization
{
    public class LegacyReader : MelrilixConvertInterop
    {
        public const int BrasarenConvertJFile = 1;
        public const int BrasarenConvertNdfFile = 3;
        public const int XmlFileType = 6;

        /// <summary>
        /// Fixed at construction and passed to every load and convert call as the source file and
        /// data format codes.
        /// </summary>
        private readonly int _fileType;
        private readonly int _dataType;

        public LegacyReader(int fileType, int dataType)
        {
            _fileType = fileType;
            _dataType = dataType;
        }

        public void ToLegacyBrasarenReturn(FileInfo source, FileInfo map, Stream dest)
        {
            // The check comes before any load, so a 64-bit host gets the exception with nothing
            // allocated.
            if (ProcessEx.Is64BitProcess())
            {
                throw new BadImageFormatException(
                    "The Host Application must run in a 32-bit process space to access LegacyAtxmlReader functionality");
            }
            var data = LoadFile(source.FullName, "", _fileType, _dataType);
            const int XmlDataType = 4;
            // The file path converts straight from _dataType to the XML type in one step, while
            // the stream overload goes through AML first.
            var convertedData = ConvertData(data, map.FullName, _dataType, XmlDataType);
            SaveStream(convertedData, new StreamAdapter(dest), XmlDataType, XmlDataType);
            // Release loaded data
            ReleaseData(data);
            ReleaseData(convertedData);
        }

        public IFormsetData ToFormsetData(FileInfo source, FileInfo map,LegacyAtxmlConversionContext context)
        {
            using (var dest = new MemoryStream())
            {
                ToLegacyBrasarenReturn(source, map, dest);
                // Rewinds to the start of the XML just written; otherwise the reader would begin
                // at the end of the stream and see nothing.
                dest.Position = 0;
                var reader = new LegacyBrasarenDeltaReader();
                var retFormset = reader.ReadRetFromStream(dest);
                retFormset.Forms.Items.ForEach(f =>
                {
                    // Keeps each form's master name but pairs it with context.TaxYear, replacing
                    // whatever year the XML carried.
                    f.MasterId=FormMasterId.Create(context.TaxYear, f.MasterId.Name);
                });
                return retFormset;
            }
        }
        public IFormsetData ToFormsetData(Stream sourceStream, FileInfo map, LegacyAtxmlConversionContext context)
        {
            using (var dest = new MemoryStream())
            {
                ToLegacyBrasarenReturn(sourceStream, map, dest);
                dest.Position = 0;
                var reader = new LegacyBrasarenDeltaReader();
                var retFormset = reader.ReadRetFromStream(dest);
                retFormset.Forms.Items.ForEach(f =>
                {
                    f.MasterId = FormMasterId.Create(context.TaxYear, f.MasterId.Name);
                });
                return retFormset;
            }
        }
        public void ToLegacyBrasarenReturn(Stream source, FileInfo map, Stream dest) {
            if (ProcessEx.Is64BitProcess()) {
                throw new BadImageFormatException(
                    "The Host Application must run in a 32-bit process space to access LegacyAtxmlReader functionality");
            }
            var data = LoadStream(new StreamAdapter(source), 0, _fileType, _dataType);

            // Convert data to AML
            const int AmlDataType = 1;
            var convertedData = ConvertData(data, map.FullName, _dataType, AmlDataType);

            // Convert data from AML to XML
            const int XmlDataType = 4;
            // The AML result is the input here, so convertedData must stay loaded until this call
            // returns.
            var xmlData = ConvertData(convertedData, map.FullName, AmlDataType, XmlDataType);

            // Write data to destination stream
            SaveStream(xmlData, new StreamAdapter(dest), XmlDataType, XmlDataType);

            // Release loaded data
            ReleaseData(data);
            // All three handles are released only after SaveStream has written the XML.
            ReleaseData(convertedData);
            ReleaseData(xmlData);

        }
    }
}
