/*
 * Serializes a sheet's print settings, twenty values in all, identified by ids 1 to 20. Each
 * method walks the fields sequence and handles one value per id, with no per-field tag on the
 * stream, so the writer's and reader's field lists must match in content and order. Strings are
 * length-prefixed and integers and enums are 7-bit encoded. The range and margins go through typed
 * overloads that pair with ReadMatrixRange and ReadDimension.
 */
using System.Collections.Generic;
using System.IO;
using Sollavo.Core.IO;
using Sollavo.Core.IO.Records;

namespace Sollavo.Runtime.Presentation.Records
{
	public class SheetPrintAreaRecordSerializer : RecordSerializerBaseByCtor<SheetPrintAreaRecord>
	{
		/// <summary>
		/// These constants mirror the case literals 1 to 20 in both switches; renumbering one
		/// without its matching case changes nothing on the stream.
		/// </summary>
		public const int IdId = 1;
		public const int PrintAreaId = 2;
		public const int LeftMarginId = 3;
		public const int RightMarginId = 4;
		public const int TopMarginId = 5;
		public const int BottomMarginId = 6;
		public const int HeaderMarginId = 7;
		public const int FooterMarginId = 8;
		public const int OptionsId = 9;
		public const int TitleId = 10;
		public const int PrintScaleId = 11;
		public const int PagesWideId = 12;
		public const int PagesTallId = 13;
		public const int PaperSizeId = 14;
		public const int FirstPageNumberId = 15;
		public const int HeaderId = 16;
		public const int FooterId = 17;
		public const int PrintAreaLocalId = 18;
		public const int PrintTitlesId = 19;
		public const int PrintTitlesLocalId = 20;

		protected override void WriteType(BinaryWriter writer, RecordTypeHeader typeHeader,
			IEnumerable<RecordFieldInfoAttribute> fields, SheetPrintAreaRecord item)
		{
			foreach (var fi in fields)
			{
				switch (fi.Id)
				{
					case 1:
						// Null is written as an empty string here and at every other string field,
						// so after a round trip none of the seven strings is null.
						writer.Write(string.IsNullOrEmpty(item.Id) ? string.Empty : item.Id);
						break;
					case 2:
						writer.Write(item.PrintArea);
						break;
					case 3:
						// Written through the Write overload for the margin's type; ReadDimension
						// must consume exactly the same bytes, and the same holds for the other
						// five margins.
						writer.Write(item.LeftMargin);
						break;
					case 4:
						writer.Write(item.RightMargin);
						break;
					case 5:
						writer.Write(item.TopMargin);
						break;
					case 6:
						writer.Write(item.BottomMargin);
						break;
					case 7:
						writer.Write(item.HeaderMargin);
						break;
					case 8:
						writer.Write(item.FooterMargin);
						break;
					case 9:
						// Options is stored as its int value and cast back on read, so any int
						// round-trips, whether or not it names a member.
						writer.Write7BitEncodedInt((int)item.Options);
						break;
					case 10:
						writer.Write(string.IsNullOrEmpty(item.Title) ? string.Empty : item.Title);
						break;
					case 11:
						// PrintScale, PagesWide, PagesTall and FirstPageNumber are plain ints: 100
						// takes one byte, 1000 takes two, and a negative number takes five.
						writer.Write7BitEncodedInt(item.PrintScale);
						break;
					case 12:
						writer.Write7BitEncodedInt(item.PagesWide);
						break;
					case 13:
						writer.Write7BitEncodedInt(item.PagesTall);
						break;
					case 14:
						writer.Write7BitEncodedInt((int)item.PaperSize);
						break;
					case 15:
						writer.Write7BitEncodedInt(item.FirstPageNumber);
						break;
					case 16:
						writer.Write(string.IsNullOrEmpty(item.Header) ? string.Empty : item.Header);
						break;
					case 17:
						writer.Write(string.IsNullOrEmpty(item.Footer) ? string.Empty : item.Footer);
						break;
					case 18:
						writer.Write(string.IsNullOrEmpty(item.PrintAreaLocal) ? string.Empty : item.PrintAreaLocal);
						break;
					case 19:
						writer.Write(string.IsNullOrEmpty(item.PrintTitles) ? string.Empty : item.PrintTitles);
						break;
					case 20:
						writer.Write(string.IsNullOrEmpty(item.PrintTitlesLocal) ? string.Empty : item.PrintTitlesLocal);
						break;
					default:
						throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}",
							fi.Id,
							typeHeader.TypeId));
				}
			}
		}

		/// <summary>
		/// Reads values in the order the fields sequence gives, which must be the order WriteType
		/// used. There is no version-specific path, so every TypeVersion goes through the field
		/// list.
		/// </summary>
		protected override void ReadType(BinaryReader reader, RecordTypeHeader typeHeader,
			IEnumerable<RecordFieldInfoAttribute> fields, ref SheetPrintAreaRecord item)
		{
			foreach (var fi in fields)
			{
				switch (fi.Id)
				{
					case 1:
						item.Id = reader.ReadString();
						break;
					case 2:
						item.PrintArea = reader.ReadMatrixRange();
						break;
					case 3:
						item.LeftMargin = reader.ReadDimension();
						break;
					case 4:
						item.RightMargin = reader.ReadDimension();
						break;
					case 5:
						item.TopMargin = reader.ReadDimension();
						break;
					case 6:
						item.BottomMargin = reader.ReadDimension();
						break;
					case 7:
						item.HeaderMargin = reader.ReadDimension();
						break;
					case 8:
						item.FooterMargin = reader.ReadDimension();
						break;
					case 9:
						item.Options = (PrintAreaOptions)reader.Read7BitEncodedInt();
						break;
					case 10:
						item.Title = reader.ReadString();
						break;
					case 11:
						item.PrintScale = reader.Read7BitEncodedInt();
						break;
					case 12:
						item.PagesWide = reader.Read7BitEncodedInt();
						break;
					case 13:
						item.PagesTall = reader.Read7BitEncodedInt();
						break;
					case 14:
						item.PaperSize = (PaperSize)reader.Read7BitEncodedInt();
						break;
					case 15:
						item.FirstPageNumber = reader.Read7BitEncodedInt();
						break;
					case 16:
						item.Header = reader.ReadString();
						break;
					case 17:
						item.Footer = reader.ReadString();
						break;
					case 18:
						item.PrintAreaLocal = reader.ReadString();
						break;
					case 19:
						item.PrintTitles = reader.ReadString();
						break;
					case 20:
						item.PrintTitlesLocal = reader.ReadString();
						break;
					// Reached for an id outside 1 to 20. A VersionedRecordException naming the id
					// and TypeId stops the read and leaves item holding only the values read so
					// far.
					default:
						throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}",
							fi.Id,
							typeHeader.TypeId));
				}
			}
		}
	}
}
