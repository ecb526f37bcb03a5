/*
 * Serializes a FormattedTextRecord: its Text string, then its FormattingActions and Formatting
 * arrays. The arrays are handed to Record.WriteArray and Record.ReadArray, typed as
 * FormatActionRecord and TextFormatSpanRecord, which are the record types the two sibling
 * serializers handle. The order of values on the stream comes from the fields sequence, which must
 * be the same for write and read.
 */
using System.Collections.Generic;
using System.IO;
using Sollavo.Core.IO;
using Sollavo.Core.IO.Records;

namespace Sollavo.Runtime.Presentation.Records
{
	public class FormattedTextRecordSerializer : RecordSerializerBaseByCtor<FormattedTextRecord>
	{
		public const int TextId = 1;
		public const int FormattingActionsId = 2;
		public const int FormattingId = 3;

		protected override void WriteType(BinaryWriter writer, RecordTypeHeader typeHeader,
			IEnumerable<RecordFieldInfoAttribute> fields, FormattedTextRecord item)
		{
			foreach (var fi in fields)
			{
				switch (fi.Id)
				{
					case 1:
						// Null and empty Text both become an empty length-prefixed string, so a
						// round trip turns null into empty.
						writer.Write(string.IsNullOrEmpty(item.Text) ? string.Empty : item.Text);
						break;
					case 2:
						Record.WriteArray<FormatActionRecord>(writer, item.FormattingActions, false);
						break;
					case 3:
						Record.WriteArray<TextFormatSpanRecord>(writer, item.Formatting, false);
						break;
					default:
						throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}",
							fi.Id,
							typeHeader.TypeId));
				}
			}
		}

		protected override void ReadType(BinaryReader reader, RecordTypeHeader typeHeader,
			IEnumerable<RecordFieldInfoAttribute> fields, ref FormattedTextRecord item)
		{
			foreach (var fi in fields)
			{
				switch (fi.Id)
				{
					case 1:
						item.Text = reader.ReadString();
						break;
					case 2:
						// Reads back only what WriteArray wrote for the same element type, so the
						// element type here must match the one used in WriteType.
						item.FormattingActions = Record.ReadArray<FormatActionRecord>(reader);
						break;
					case 3:
						item.Formatting = Record.ReadArray<TextFormatSpanRecord>(reader);
						break;
					// Reached when the field list holds an id this switch lacks. Reading stops
					// with an exception that names the field id and the TypeId.
					default:
						throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}",
							fi.Id,
							typeHeader.TypeId));
				}
			}
		}
	}
}
