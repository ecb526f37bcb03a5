/*
 * Writes and reads a FormatActionRecord as a flat run of values, one per field id, in the order
 * the fields sequence gives them. No tag or length is written per field, so WriteType and ReadType
 * must see the same ids in the same order, or every later value is misread.
 */
using System.Collections.Generic;
using System.IO;
using Sollavo.Core.IO;
using Sollavo.Core.IO.Records;

namespace Sollavo.Runtime.Presentation.Records
{
	public class FormatActionRecordSerializer : RecordSerializerBaseByCtor<FormatActionRecord>
	{
		/// <summary>
		/// Each constant must equal its case literal below, because the switches match on numbers,
		/// not on these names.
		/// </summary>
		public const int IndexId = 1;
		public const int ActionId = 2;

		protected override void WriteType(BinaryWriter writer, RecordTypeHeader typeHeader,
			IEnumerable<RecordFieldInfoAttribute> fields, FormatActionRecord item)
		{
			foreach (var fi in fields)
			{
				switch (fi.Id)
				{
					case 1:
						writer.Write7BitEncodedInt(item.Index);
						break;
					case 2:
						// Null and empty are both written as an empty string, so a null Action
						// reads back as empty.
						writer.Write(string.IsNullOrEmpty(item.Action) ? string.Empty : item.Action);
						break;
					default:
						throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}",
							fi.Id,
							typeHeader.TypeId));
				}
			}
		}

		protected override void ReadType(BinaryReader reader, RecordTypeHeader typeHeader,
			IEnumerable<RecordFieldInfoAttribute> fields, ref FormatActionRecord item)
		{
			foreach (var fi in fields)
			{
				switch (fi.Id)
				{
					case 1:
						item.Index = reader.Read7BitEncodedInt();
						break;
					case 2:
						item.Action = reader.ReadString();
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
