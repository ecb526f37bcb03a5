/*
 * Serializes image graphic records and serves as the base for extended graphic serializers.
 * WriteType and ReadType loop over the supplied fields in order and handle ids 1 to 9 directly.
 * Any other id goes to the virtual WriteTypeContinuation or ReadTypeContinuation, and a false
 * return raises VersionedRecordException. The default continuations return false, so this class
 * alone accepts only ids 1 to 9. A subclass adds ids by overriding both continuations and
 * CreateItem.
 */
using System.Collections.Generic;
using System.IO;
using Sollavo.Core.IO;
using Sollavo.Core.IO.Records;

namespace Sollavo.Runtime.Presentation.Records
{
    public class ImageGraphicRecordSerializer : RecordSerializerBase<IImageGraphicRecord>
    {
        #region fieldIds

        public const int IdId = 1;
        public const int TopLeftId = 2;
        public const int WidthId = 3;
        public const int HeightId = 4;
        public const int DataId = 5;
        public const int StartRowId = 6;
        public const int EndRowId = 7;
        public const int StartColId = 8;
        public const int EndColId = 9;
        #endregion

        /// <summary>
        /// Hook for ids the switch below does not know, where returning true means the value was
        /// written. Overrides must write exactly what the matching ReadTypeContinuation reads.
        /// </summary>
        protected virtual bool WriteTypeContinuation(BinaryWriter writer, RecordTypeHeader typeHeader, RecordFieldInfoAttribute field, IImageGraphicRecord item)
        {
            return false;
        }

        protected override void WriteType(BinaryWriter writer, RecordTypeHeader typeHeader, IEnumerable<RecordFieldInfoAttribute> fields, IImageGraphicRecord item)
        {
            foreach (var field in fields)
            {
                switch (field.Id)
                {
                    case IdId:
                        // Id uses the 7-bit form, while the row and column bounds below are
                        // written fixed-width and read back with ReadInt32. Changing either
                        // encoding makes bytes written in the old form unreadable.
                        writer.Write7BitEncodedInt(item.Id);
                        break;

                    case TopLeftId:
                        writer.Write(item.TopLeft);
                        break;

                    case WidthId:
                        writer.Write(item.Width);
                        break;

                    case HeightId:
                        writer.Write(item.Height);
                        break;

                    case DataId:
                        // The image bytes are written through Record.WriteByteArray and read back
                        // through Record.ReadByteArray, so the two must stay paired.
                        Record.WriteByteArray(writer, item.Source);
                        break;

                    case StartRowId:
                        writer.Write(item.StartRow);
                        break;

                    case EndRowId:
                        writer.Write(item.EndRow);
                        break;

                    case StartColId:
                        writer.Write(item.StartCol);
                        break;

                    case EndColId:
                        writer.Write(item.EndCol);
                        break;

                    default:
                        // This throws only when the subclass also rejects the id. The message
                        // carries both the field id and the type id.
                        if (!WriteTypeContinuation(writer, typeHeader, field, item))
                            throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}", field.Id, typeHeader.TypeId));
                        break;
                }
            }
        }

        /// <summary>
        /// Read-side twin of WriteTypeContinuation. Because item is passed by ref, an override
        /// could replace the instance, and the loop in ReadType keeps using whatever it holds
        /// afterwards.
        /// </summary>
        protected virtual bool ReadTypeContinuation(BinaryReader reader, RecordTypeHeader typeHeader, RecordFieldInfoAttribute field, ref IImageGraphicRecord item)
        {
            return false;
        }

        protected override void ReadType(BinaryReader reader, RecordTypeHeader typeHeader, IEnumerable<RecordFieldInfoAttribute> fields, ref IImageGraphicRecord item)
        {
            foreach (var field in fields)
            {
                switch (field.Id)
                {
                    case IdId:
                        item.Id = reader.Read7BitEncodedInt();
                        break;

                    case TopLeftId:
                        // TopLeft is read with ReadPointDimension, so its write overload must
                        // produce that form.
                        item.TopLeft = reader.ReadPointDimension();
                        break;

                    case WidthId:
                        item.Width = reader.ReadDimension();
                        break;

                    case HeightId:
                        item.Height = reader.ReadDimension();
                        break;

                    case DataId:
                        item.Source = Record.ReadByteArray(reader);
                        break;

                    case StartRowId:
                        item.StartRow = reader.ReadInt32();
                        break;

                    case EndRowId:
                        item.EndRow = reader.ReadInt32();
                        break;

                    case StartColId:
                        item.StartCol = reader.ReadInt32();
                        break;

                    case EndColId:
                        item.EndCol = reader.ReadInt32();
                        break;

                    default:
                        if (!ReadTypeContinuation(reader, typeHeader, field, ref item))
                            throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}", field.Id, typeHeader.TypeId));
                        break;
                }
            }
        }

        /// <summary>
        /// Default factory for plain image records; subclasses return their own record type here.
        /// </summary>
        protected override IImageGraphicRecord CreateItem()
        {
            return new ImageGraphicRecord();
        }
    }
}
