/*
 * Carries one text format (font family, italic, size, stretch, strikethrough, color, underline and
 * weight) as a value type stored in the binary record stream and in JSON. Read and Write handle
 * the eight fields in one fixed order, which is also the order of their record field numbers.
 */
namespace Sollavo.Runtime.Presentation.Records {
    using System.IO;

    using Newtonsoft.Json;

    using Sollavo.Core.IO;
    using Sollavo.Core.IO.Records;
    using Sollavo.Core.Layout;

    [JsonObject(MemberSerialization.OptIn)]
    [Record(recordType: 2, version: 1, serializer: typeof(TextFormatRecordSerializer))]
    public struct TextFormatRecord : IPresentationRecordReaderWriter {
        [RecordFieldInfo(1, StartVersion = 1)]
        [JsonProperty]
        public string Family;

        [RecordFieldInfo(2, StartVersion = 1)]
        [JsonProperty]
        public bool Italic;

        [RecordFieldInfo(3, StartVersion = 1)]
        [JsonProperty]
        public Dimension Size;

        [RecordFieldInfo(4, StartVersion = 1)]
        [JsonProperty]
        public int Stretch;

        [JsonProperty]
        [RecordFieldInfo(5, StartVersion = 1)]
        public bool Strikethrough;

        [JsonProperty]
        [RecordFieldInfo(6, StartVersion = 1)]
        public Color TextColor;

        [JsonProperty]
        [RecordFieldInfo(7, StartVersion = 1)]
        public bool Underline;

        [JsonProperty]
        [RecordFieldInfo(8, StartVersion = 1)]
        public int Weight;

        /// <summary>
        /// Must read in exactly the order Write writes: string, boolean, dimension, 7-bit integer,
        /// boolean, 32-bit ARGB color, boolean, 7-bit integer.
        /// </summary>
        public void Read(PresentationRecordContext context, RuntimeBinaryReader reader) {
            Family = reader.ReadString();
            Italic = reader.ReadBoolean();
            Size = reader.ReadDimension();
            Stretch = reader.Read7BitEncodedInt();
            Strikethrough = reader.ReadBoolean();
            TextColor = Color.FromArgb(reader.ReadUInt32());
            Underline = reader.ReadBoolean();
            Weight = reader.Read7BitEncodedInt();
        }

        public void Write(PresentationRecordContext context, BinaryWriter writer) {
            // A null Family is written as an empty string, since BinaryWriter.Write(string)
            // rejects null; reading it back then gives an empty string, not null.
            writer.Write(string.IsNullOrEmpty(Family) ? string.Empty : Family);
            writer.Write(Italic);
            writer.Write(Size);
            writer.Write7BitEncodedInt(Stretch);
            writer.Write(Strikethrough);
            writer.Write(TextColor.Argb);
            writer.Write(Underline);
            writer.Write7BitEncodedInt(Weight);
        }

        /// <summary>
        /// Only Family and Size get explicit starting values; every other field keeps its default
        /// of false, zero or default Color.
        /// </summary>
        public void Initialize() {
            Family = string.Empty;
            Size = Dimension.Zero;
        }
    }
}
