/*
 * Writes and reads a line graphic record made of an id, two end points, a width and a colour. Each
 * field in the supplied list is handled in order. The id is 7-bit encoded, the points and width
 * use the forms ReadPointDimension and ReadDimension read back, and the colour is stored as its
 * Argb value. Ids outside 1 to 5 throw VersionedRecordException.
 */
using System.Collections.Generic;
using System.IO;
using Sollavo.Core.IO;
using Sollavo.Core.IO.Records;

namespace Sollavo.Runtime.Presentation.Records
{
    public class LineGraphicRecordSerializer : RecordSerializerBaseByCtor<LineGraphicRecord>
    {
        #region fieldIds

        public const int IdId = 1;
        public const int FromId = 2;
        public const int ToId = 3;
        public const int WidthId = 4;
        public const int ColorId = 5;
        #endregion

        protected override void WriteType(BinaryWriter writer, RecordTypeHeader typeHeader, IEnumerable<RecordFieldInfoAttribute> fields, LineGraphicRecord item)
        {
            foreach (var field in fields)
            {
                switch (field.Id)
                {
                    case IdId:
                        writer.Write7BitEncodedInt(item.Id);
                        break;

                    case FromId:
                        writer.Write(item.From);
                        break;

                    case ToId:
                        writer.Write(item.To);
                        break;

                    case WidthId:
                        writer.Write(item.Width);
                        break;

                    case ColorId:
                        // Only the packed Argb value is stored, and the read side rebuilds the
                        // colour from it with Color.FromArgb.
                        writer.Write(item.Color.Argb);
                        break;

                    default:
                        throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}", field.Id, typeHeader.TypeId));
                }
            }
        }

        /// <summary>
        /// Fields must arrive in the order they were written, since no separator or id is read
        /// between them.
        /// </summary>
        protected override void ReadType(BinaryReader reader, RecordTypeHeader typeHeader, IEnumerable<RecordFieldInfoAttribute> fields, ref LineGraphicRecord item)
        {
            foreach (var field in fields)
            {
                switch (field.Id)
                {
                    case IdId:
                        item.Id = reader.Read7BitEncodedInt();
                        break;

                    case FromId:
                        item.From = reader.ReadPointDimension();
                        break;

                    case ToId:
                        item.To = reader.ReadPointDimension();
                        break;

                    case WidthId:
                        item.Width = reader.ReadDimension();
                        break;

                    case ColorId:
                        // ReadUInt32 consumes four bytes, so Argb has to be written as a four-byte
                        // value for the fields after it to line up.
                        item.Color = Color.FromArgb(reader.ReadUInt32());
                        break;

                    default:
                        throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}", field.Id, typeHeader.TypeId));
                }
            }
        }
    }
}
