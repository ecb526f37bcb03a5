/*
 * Holds a cell border's color and style as a value type that is written to the runtime's binary
 * record stream and to JSON through its two opted-in properties. Read and Write mirror each other
 * field by field, and equality, hashing and ordering all look only at the same two fields.
 */
namespace Sollavo.Runtime.Presentation.Records {
    using System;
    using System.IO;

    using Newtonsoft.Json;

    using Sollavo.Core.IO;
    using Sollavo.Core.IO.Records;

    [JsonObject(MemberSerialization.OptIn)]
    [Record(recordType: 1, version: 1, serializer: typeof(CellBorderRecordSerializer))]
    public struct CellBorderRecord : IPresentationRecordReaderWriter, ICellBorder {
        private Color _color;
        private CellBorderStyle _style;

        [JsonProperty]
        [RecordFieldInfo(1, StartVersion = 1)]
        public Color Color {
            get { return _color; }
            set { _color = value; }
        }

        [RecordFieldInfo(2, StartVersion = 1)]
        [JsonProperty]
        public CellBorderStyle Style {
            get { return _style; }
            set { _style = value; }
        }

        /// <summary>
        /// The color is read as a 32-bit ARGB value and then the style as a 7-bit encoded integer;
        /// this order must match Write exactly.
        /// </summary>
        public void Read(PresentationRecordContext context, RuntimeBinaryReader reader) {
            _color = Color.FromArgb(reader.ReadUInt32());
            _style = (CellBorderStyle) reader.Read7BitEncodedInt();
        }

        public void Write(PresentationRecordContext context, BinaryWriter writer) {
            writer.Write(_color.Argb);
            writer.Write7BitEncodedInt((int) _style);
        }

        public int Size {
            get { return Style.Size(); }
        }

        /// <summary>
        /// Two borders are equal when both color and style match; the style check goes through the
        /// static object.Equals, which boxes both values.
        /// </summary>
        public bool Equals(ICellBorder other) {
            return other.Color.Equals(_color) && Equals(other.Style, _style);
        }

        /// <summary>
        /// Orders by style first and by color only when the styles tie; a null other sorts after
        /// this record.
        /// </summary>
        public int CompareTo(ICellBorder other) {
            if (other == null) return -1;
            var styleCompare = Style.CompareTo(other.Style);
            if (styleCompare == 0)
                return this.Color.CompareTo(other.Color);
            return styleCompare;
        }

        /// <summary>
        /// Only a boxed CellBorderRecord can match; the cast value then goes to the ICellBorder
        /// overload.
        /// </summary>
        public override bool Equals(object obj) {
            if (obj == null) return false;
            if (obj.GetType() != typeof (CellBorderRecord)) return false;
            return Equals((CellBorderRecord)obj);
        }

        /// <summary>
        /// Multiplication binds before XOR, so this is (color hash × 397) XOR style hash, wrapping
        /// silently on overflow.
        /// </summary>
        public override int GetHashCode() {
            unchecked {
                return this.Color.GetHashCode() * 397 ^ Style.GetHashCode();
            }
        }

        public void Initialize() {
        }

        public static CellBorderRecord Create(Color color, CellBorderStyle style) {
            return new CellBorderRecord {
                _color = color, 
                _style = style
            };
        }
    }
}
