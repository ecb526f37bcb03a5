/*
 * An image graphic that reads and writes presentation records and has a settable id. Its Record
 * attributes register record id 22 with the barcode serializer and type, and record id 5 with the
 * image ones, the same values as in PresentationRecordIds.
 */
using Sollavo.Core;
using Sollavo.Core.IO.Records;

namespace Sollavo.Runtime.Presentation.Records
{
    [RecordAttribute(22, 2, typeof(BarcodeGraphicRecordSerializer), typeof(BarcodeGraphicRecord))]
    [RecordAttribute(5, 2, typeof(ImageGraphicRecordSerializer), typeof(ImageGraphicRecord))]
    public interface IImageGraphicRecord : IImageGraphic, IIdentifiable<int>, IPresentationRecordReaderWriter
    {
        int Id { get; set; }
    }
}
