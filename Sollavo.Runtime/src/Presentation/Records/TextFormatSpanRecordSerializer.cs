/*
 * Serializes a text format span as three 7-bit encoded integers stored under ids 1 to 3, in the
 * order the fields sequence gives, with ReadType reversing WriteType id for id.
 */
using System.Collections.Generic;
using System.IO;
using Sollavo.Core.IO;
using Sollavo.Core.IO.Records;

namespace Sollavo.Runtime.Presentation.Records
{
	public class TextFormatSpanRecordSerializer : RecordSerializerBaseByCtor<TextFormatSpanRecord>
	{
		public const int StartId = 1;
		public const int EndId = 2;
		public const int TextFormatId = 3;

		protected override void WriteType(BinaryWriter writer, RecordTypeHeader typeHeader,
			IEnumerable<RecordFieldInfoAttribute> fields, TextFormatSpanRecord item)
		{
			foreach (var fi in fields)
			{
				switch (fi.Id)
				{
					case 1:
						// Nothing ties Start to End, so a span with End below Start is written and
						// read back unchanged. For example, a Start of 5 takes one byte and an End
						// of 130 takes two.
						writer.Write7BitEncodedInt(item.Start);
						break;
					case 2:
						writer.Write7BitEncodedInt(item.End);
						break;
					case 3:
						writer.Write7BitEncodedInt(item.TextFormat);
						break;
					default:
						throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}",
							fi.Id,
							typeHeader.TypeId));
				}
			}
		}

		/// <summary>
		/// Must receive the same field list that WriteType used, since the values carry no ids on
		/// the stream.
		/// </summary>
		protected override void ReadType(BinaryReader reader, RecordTypeHeader typeHeader,
			IEnumerable<RecordFieldInfoAttribute> fields, ref TextFormatSpanRecord item)
		{
			foreach (var fi in fields)
			{
				switch (fi.Id)
				{
					case 1:
						item.Start = reader.Read7BitEncodedInt();
						break;
					case 2:
						item.End = reader.Read7BitEncodedInt();
						break;
					case 3:
						item.TextFormat = reader.Read7BitEncodedInt();
						break;
					// Any other id throws, so a new field needs a case in both switches.
					default:
						throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}",
							fi.Id,
							typeHeader.TypeId));
				}
			}
		}
	}
}
