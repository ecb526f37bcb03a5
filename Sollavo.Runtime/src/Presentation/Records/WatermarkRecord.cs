/*
 * Stores a watermark's BindingId and TextFormat as two 7-bit encoded integers, written and read
 * back in that order. The JSON form uses the same two fields.
 */
namespace Sollavo.Runtime.Presentation.Records
{
    using Sollavo.Core;
    using Sollavo.Core.IO;
    using Sollavo.Core.IO.Records;
    using System.IO;
    using Newtonsoft.Json;

    [JsonObject(MemberSerialization.OptIn)]
    [Record(21, 1, typeof(WatermarkRecordSerializer))]
    public struct WatermarkRecord : IPresentationRecordReaderWriter, IInitializable
    {
        #region Properties
        [RecordFieldInfo(1, StartVersion = 1)]
        [JsonProperty]
        public int BindingId;

        [RecordFieldInfo(2, StartVersion = 1)]
        [JsonProperty]
        public int TextFormat;
        #endregion

        #region IPresentationRecordReaderWriter
        /// <summary>
        /// No count or header is read, so Read consumes exactly two encoded integers and leaves the
        /// reader just past them.
        /// </summary>
        public void Read(PresentationRecordContext context, RuntimeBinaryReader reader)
        {
            this.BindingId = reader.Read7BitEncodedInt();
            this.TextFormat = reader.Read7BitEncodedInt();
        }

        public void Write(PresentationRecordContext context, BinaryWriter writer)
        {
            writer.Write7BitEncodedInt(this.BindingId);
            writer.Write7BitEncodedInt(this.TextFormat);
        }
        #endregion

        #region IInitializable
        /// <summary>
        /// Does nothing, leaving both fields at 0 on a default instance.
        /// </summary>
        public void Initialize()
        {
        }
        #endregion

    }
}
