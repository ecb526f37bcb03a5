/*
 * Holds one barcode's settings as a record that goes to a binary stream through Read and Write,
 * and to JSON through the four opted-in fields. Read must take fields back in the exact order
 * Write emits them: BindingId, Format, Code, then DisplayCode.
 */
namespace Sollavo.Runtime.Presentation.Records
{
    using Sollavo.Core;
    using Sollavo.Core.IO;
    using Sollavo.Core.IO.Records;
    using System.IO;
    using Newtonsoft.Json;

    [JsonObject(MemberSerialization.OptIn)]
    [Record(18, 1, typeof(BarcodeRecordSerializer))]
    public struct BarcodeRecord : IPresentationRecordReaderWriter, IInitializable
    {
        #region Properties
        [RecordFieldInfo(1, StartVersion = 1)]
        [JsonProperty]
        public int BindingId;

        [RecordFieldInfo(2, StartVersion = 1)]
        [JsonProperty]
        public int Format;

        [RecordFieldInfo(3, StartVersion = 1)]
        [JsonProperty]
        public string Code;

        [RecordFieldInfo(4, StartVersion = 1)]
        [JsonProperty]
        public bool DisplayCode;
        #endregion

        #region IPresentationRecordReaderWriter
        public void Read(PresentationRecordContext context, RuntimeBinaryReader reader)
        {
            this.BindingId = reader.Read7BitEncodedInt();
            this.Format = reader.Read7BitEncodedInt();
            this.Code = reader.ReadString();
            this.DisplayCode = reader.ReadBoolean();
        }

        public void Write(PresentationRecordContext context, BinaryWriter writer)
        {
            writer.Write7BitEncodedInt(this.BindingId);
            writer.Write7BitEncodedInt(this.Format);
            // Code is written as is, so it must be non-null here: BinaryWriter.Write(string)
            // throws on null, and Initialize leaves Code unset.
            writer.Write(this.Code);
            writer.Write(this.DisplayCode);
        }
        #endregion

        #region IInitializable
        /// <summary>
        /// Does nothing, so a default instance keeps BindingId and Format at 0 and Code null.
        /// </summary>
        public void Initialize()
        {
        }
        #endregion

    }
}
