/*
 * Describes a border over a matrix range as a BorderId plus one flag for each side it covers.
 * Write emits Range, BorderId, then Left, Top, Right and Bottom, and Read takes them back in that
 * same order. Swapping any two steps on one side only would shift every later value.
 */
namespace Sollavo.Runtime.Presentation.Records
{
    using Sollavo.Core;
    using Sollavo.Core.IO;
    using Sollavo.Core.IO.Records;
    using Sollavo.Core.Matrix;
    using System.IO;
    using Newtonsoft.Json;

    [Record(25, 1, typeof(BorderRecordSerializer))]
    [JsonObject(MemberSerialization.OptIn)]
    public struct BorderRecord : IPresentationRecordReaderWriter, IInitializable
    {
        #region Properties
        [JsonProperty]
        [RecordFieldInfo(1, StartVersion = 1)]
        public MatrixRange Range;

        [JsonProperty]
        [RecordFieldInfo(2, StartVersion = 1)]
        public int BorderId;

        [JsonProperty]
        [RecordFieldInfo(3, StartVersion = 1)]
        public bool Left;

        [JsonProperty]
        [RecordFieldInfo(4, StartVersion = 1)]
        public bool Top;

        [JsonProperty]
        [RecordFieldInfo(5, StartVersion = 1)]
        public bool Right;

        [JsonProperty]
        [RecordFieldInfo(6, StartVersion = 1)]
        public bool Bottom;
        #endregion

        #region IPresentationRecordReaderWriter
        public void Read(PresentationRecordContext context, RuntimeBinaryReader reader)
        {
            // The range uses the reader's own MatrixRange format, which pairs with
            // writer.Write(this.Range) in Write.
            this.Range = reader.ReadMatrixRange();
            this.BorderId = reader.Read7BitEncodedInt();
            this.Left = reader.ReadBoolean();
            this.Top = reader.ReadBoolean();
            this.Right = reader.ReadBoolean();
            this.Bottom = reader.ReadBoolean();
        }

        public void Write(PresentationRecordContext context, BinaryWriter writer)
        {
            writer.Write(this.Range);
            writer.Write7BitEncodedInt(this.BorderId);
            writer.Write(this.Left);
            writer.Write(this.Top);
            writer.Write(this.Right);
            writer.Write(this.Bottom);
        }
        #endregion

        #region IInitializable
        /// <summary>
        /// Resets to a known state that differs from default(BorderRecord). BorderId becomes -1
        /// rather than 0, the range is rebuilt from (0, 0), and all four sides are cleared, so a
        /// fresh record covers no side.
        /// </summary>
        public void Initialize()
        {
            this.Range = new MatrixRange(0, 0);
            this.BorderId = -1;
            this.Left = false;
            this.Right = false;
            this.Top = false;
            this.Bottom = false;
        }
        #endregion

    }
}
