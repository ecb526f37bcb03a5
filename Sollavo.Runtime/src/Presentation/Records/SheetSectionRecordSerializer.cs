/*
 * Serializes a sheet section record, which holds two strings, two enums and five integers, by
 * walking the fields sequence and writing or reading one value per id. Nothing on the stream marks
 * where one value ends, so the writer and reader must use the same field list in the same order.
 */
using System.Collections.Generic;
using System.IO;
using Sollavo.Core.IO;
using Sollavo.Core.IO.Records;

namespace Sollavo.Runtime.Presentation.Records
{
	public class SheetSectionRecordSerializer : RecordSerializerBaseByCtor<SheetSectionRecord>
	{
		public const int IdId = 1;
		public const int OrientationId = 2;
		public const int SectionTypeId = 3;
		public const int StartId = 4;
		public const int StrideId = 5;
		public const int MinVisibleRecordsId = 6;
		public const int MaxVisibleRecordsId = 7;
		public const int BoundArrayId = 8;
		public const int ActiveRecordNameId = 9;

		protected override void WriteType(BinaryWriter writer, RecordTypeHeader typeHeader,
			IEnumerable<RecordFieldInfoAttribute> fields, SheetSectionRecord item)
		{
			foreach (var fi in fields)
			{
				switch (fi.Id)
				{
					case 1:
						writer.Write(string.IsNullOrEmpty(item.Id) ? string.Empty : item.Id);
						break;
					case 2:
						// Orientation and SectionType are stored as their int values and cast back
						// on read, so any int round-trips whether or not it names a member.
						writer.Write7BitEncodedInt((int)item.Orientation);
						break;
					case 3:
						writer.Write7BitEncodedInt((int)item.SectionType);
						break;
					case 4:
						// Start, Stride, the two visible-record limits and BoundArray are written
						// as given, with no range checks; for example, a Stride of 0 or a minimum
						// above the maximum is stored as is.
						writer.Write7BitEncodedInt(item.Start);
						break;
					case 5:
						writer.Write7BitEncodedInt(item.Stride);
						break;
					case 6:
						writer.Write7BitEncodedInt(item.MinVisibleRecords);
						break;
					case 7:
						writer.Write7BitEncodedInt(item.MaxVisibleRecords);
						break;
					case 8:
						writer.Write7BitEncodedInt(item.BoundArray);
						break;
					case 9:
						// Null becomes empty here, as it does for Id, so neither string reads back
						// as null.
						writer.Write(string.IsNullOrEmpty(item.ActiveRecordName) ? string.Empty : item.ActiveRecordName);
						break;
					default:
						throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}",
							fi.Id,
							typeHeader.TypeId));
				}
			}
		}

		/// <summary>
		/// Mirrors WriteType id by id; an id missing from this switch throws
		/// VersionedRecordException before any later value is read.
		/// </summary>
		protected override void ReadType(BinaryReader reader, RecordTypeHeader typeHeader,
			IEnumerable<RecordFieldInfoAttribute> fields, ref SheetSectionRecord item)
		{
			foreach (var fi in fields)
			{
				switch (fi.Id)
				{
					case 1:
						item.Id = reader.ReadString();
						break;
					case 2:
						item.Orientation = (SectionOrientation)reader.Read7BitEncodedInt();
						break;
					case 3:
						item.SectionType = (SheetSectionType)reader.Read7BitEncodedInt();
						break;
					case 4:
						item.Start = reader.Read7BitEncodedInt();
						break;
					case 5:
						item.Stride = reader.Read7BitEncodedInt();
						break;
					case 6:
						item.MinVisibleRecords = reader.Read7BitEncodedInt();
						break;
					case 7:
						item.MaxVisibleRecords = reader.Read7BitEncodedInt();
						break;
					case 8:
						item.BoundArray = reader.Read7BitEncodedInt();
						break;
					case 9:
						item.ActiveRecordName = reader.ReadString();
						break;
					default:
						throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}",
							fi.Id,
							typeHeader.TypeId));
				}
			}
		}
	}
}
