/*
 * Serializes a matrix cell's presentation record. Writing always follows the fields sequence and
 * emits each value by its id. Reading picks a path from the header: data with TypeVersion 1 goes
 * through a fixed sequence of eleven values that ignores the field list, and any other version
 * goes through the id switch. Integers and enums are 7-bit encoded, booleans take one byte, and
 * the position and range go through their own writer overloads and reader extensions.
 */
using System.Collections.Generic;
using System.IO;
using Sollavo.Core.IO;
using Sollavo.Core.IO.Records;

namespace Sollavo.Runtime.Presentation.Records
{
	public class MatrixCellPresentationRecordSerializer : RecordSerializerBaseByCtor<MatrixCellPresentationRecord>
	{
		public const int TabOrderId = 1;
		public const int PresentationGroupIdId = 2;
		public const int FormatTupleId = 3;
		public const int BindingIdId = 4;
		public const int PresentationTypeHintId = 5;
		public const int LockStateId = 6;
		public const int FormattedTextIdId = 7;
		public const int CellPositionId = 8;
		public const int IsMergedId = 9;
		public const int IsMergedHeadId = 10;
		public const int MergedRangeId = 11;
		public const int PrivateDataId = 12;

		protected override void WriteType(BinaryWriter writer, RecordTypeHeader typeHeader,
			IEnumerable<RecordFieldInfoAttribute> fields, MatrixCellPresentationRecord item)
		{
			foreach (var fi in fields)
			{
				switch (fi.Id)
				{
					case 1:
						// Example: a TabOrder of 300 takes two bytes, 0xAC then 0x02, because
						// 7-bit encoding stores seven bits per byte, low bits first. Values from 0
						// to 127 take one byte, and negative values take five.
						writer.Write7BitEncodedInt(item.TabOrder);
						break;
					case 2:
						writer.Write7BitEncodedInt(item.PresentationGroupId);
						break;
					case 3:
						writer.Write7BitEncodedInt(item.FormatTuple);
						break;
					case 4:
						writer.Write7BitEncodedInt(item.BindingId);
						break;
					case 5:
						// The enum is stored as its int value, and on read the cast accepts any
						// int, including values with no named member.
						writer.Write7BitEncodedInt((int)item.PresentationTypeHint);
						break;
					case 6:
						writer.Write7BitEncodedInt((int)item.LockState);
						break;
					case 7:
						writer.Write7BitEncodedInt(item.FormattedTextId);
						break;
					case 8:
						// Must pair with ReadMatrixPos on read; MergedRange pairs with
						// ReadMatrixRange in the same way.
						writer.Write(item.CellPosition);
						break;
					case 9:
						writer.Write(item.IsMerged);
						break;
					case 10:
						writer.Write(item.IsMergedHead);
						break;
					case 11:
						writer.Write(item.MergedRange);
						break;
					case 12:
						writer.Write7BitEncodedInt((int)item.PrivateData);
						break;
					default:
						throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}",
							fi.Id,
							typeHeader.TypeId));
				}
			}
		}

		protected override void ReadType(BinaryReader reader, RecordTypeHeader typeHeader,
			IEnumerable<RecordFieldInfoAttribute> fields, ref MatrixCellPresentationRecord item)
		{
			// Checked before the field list is used, so for version 1 the fields argument has no
			// effect on what is read.
			if (typeHeader.TypeVersion == 1)
			{
				ReadVersion1(reader, ref item);
				return;
			}

			ReadIndividualFields(reader, typeHeader, fields, ref item);
		}

		/// <summary>
		/// Reads the values for ids 1 to 11 in order and has no PrivateData, so item.PrivateData
		/// keeps whatever value the item held on entry.
		/// </summary>
		private static void ReadVersion1(BinaryReader reader, ref MatrixCellPresentationRecord item)
		{
			item.TabOrder = reader.Read7BitEncodedInt();
			item.PresentationGroupId = reader.Read7BitEncodedInt();
			item.FormatTuple = reader.Read7BitEncodedInt();
			item.BindingId = reader.Read7BitEncodedInt();
			item.PresentationTypeHint = (CellPresentationType)reader.Read7BitEncodedInt();
			item.LockState = (CellPresentationLockState)reader.Read7BitEncodedInt();
			item.FormattedTextId = reader.Read7BitEncodedInt();
			item.CellPosition = reader.ReadMatrixPos();
			item.IsMerged = reader.ReadBoolean();
			item.IsMergedHead = reader.ReadBoolean();
			item.MergedRange = reader.ReadMatrixRange();
		}

		/// <summary>
		/// Uses the same id-to-value mapping as WriteType, so data written with a given field list
		/// reads back correctly only through that same list.
		/// </summary>
		private static void ReadIndividualFields(BinaryReader reader, RecordTypeHeader typeHeader,
			IEnumerable<RecordFieldInfoAttribute> fields, ref MatrixCellPresentationRecord item)
		{
			foreach (var fi in fields)
			{
				switch (fi.Id)
				{
					case 1:
						item.TabOrder = reader.Read7BitEncodedInt();
						break;
					case 2:
						item.PresentationGroupId = reader.Read7BitEncodedInt();
						break;
					case 3:
						item.FormatTuple = reader.Read7BitEncodedInt();
						break;
					case 4:
						item.BindingId = reader.Read7BitEncodedInt();
						break;
					case 5:
						item.PresentationTypeHint = (CellPresentationType)reader.Read7BitEncodedInt();
						break;
					case 6:
						item.LockState = (CellPresentationLockState)reader.Read7BitEncodedInt();
						break;
					case 7:
						item.FormattedTextId = reader.Read7BitEncodedInt();
						break;
					case 8:
						item.CellPosition = reader.ReadMatrixPos();
						break;
					case 9:
						item.IsMerged = reader.ReadBoolean();
						break;
					case 10:
						item.IsMergedHead = reader.ReadBoolean();
						break;
					case 11:
						item.MergedRange = reader.ReadMatrixRange();
						break;
					case 12:
						// PrivateData is read only on this path; version 1 data never carries it.
						item.PrivateData = (PrivateDataType)reader.Read7BitEncodedInt();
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
