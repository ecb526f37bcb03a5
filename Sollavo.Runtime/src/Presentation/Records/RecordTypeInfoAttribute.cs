using System;

namespace Sollavo.Runtime.Presentation.Records
{
    /// <summary>
    /// Names the record type id that a serializer reads and writes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class RecordTypeInfoAttribute : Attribute
    {
        public RecordTypeInfoAttribute(int typeId)
        {
            TypeId = typeId;
        }

        public new int TypeId { get; private set; }
    }

    /// <summary>
    /// Record type ids, as stored in PresentationRecordIds, under the names serializers use.
    /// </summary>
    public static class RecordTypeIds
    {
        public const int SheetPresentation = PresentationRecordIds.SheetPresentationRecordId;
        public const int Barcode = PresentationRecordIds.BarcodeRecordId;
        public const int DropTable = PresentationRecordIds.DropTableRecordId;
        public const int Watermark = PresentationRecordIds.WatermarkRecordId;
    }
}
