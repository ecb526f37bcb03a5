/*
 * Pairs one matrix cell position with a BindingId. Read and Write keep the order position first,
 * then the 7-bit encoded id, and the JSON form uses the same two fields.
 */
namespace Sollavo.Runtime.Presentation.Records
{
    using Sollavo.Core;
    using Sollavo.Core.IO;
    using Sollavo.Core.IO.Records;
    using Sollavo.Core.Matrix;
    using System.IO;
    using Newtonsoft.Json;

    [Record(26, 1, typeof(HiddenCellPositionsRecordSerializer))]
    [JsonObject(MemberSerialization.OptIn)]
    public struct HiddenCellPositionsRecord : IPresentationRecordReaderWriter, IInitializable
    {
        #region Properties

        [RecordFieldInfo(1, StartVersion = 1)]
        [JsonProperty]
        public MatrixPos Position;

        [RecordFieldInfo(2, StartVersion = 1)]
        [JsonProperty]
        public int BindingId;
        #endregion

        #region IPresentationRecordReaderWriter
        public void Read(PresentationRecordContext context, RuntimeBinaryReader reader)
        {
            // Read through the reader's MatrixPos format, which pairs with
            // writer.Write(this.Position) in Write.
            this.Position = reader.ReadMatrixPos();
            this.BindingId = reader.Read7BitEncodedInt();
        }

        public void Write(PresentationRecordContext context, BinaryWriter writer)
        {
            writer.Write(this.Position);
            writer.Write7BitEncodedInt(this.BindingId);
        }
        #endregion

        #region IInitializable
        /// <summary>
        /// Sets BindingId to -1 instead of the 0 a default struct would hold, and resets Position
        /// to a fresh MatrixPos.
        /// </summary>
        public void Initialize()
        {
            this.Position = new MatrixPos();
            this.BindingId = -1;
        }
        #endregion

    }
}
