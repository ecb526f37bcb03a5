/*
 * Defines small record structs that each hold a few fields and move them to and from a binary
 * stream in a fixed field order. Each Read must consume values in exactly the order its Write
 * emits them, so the two methods change together. Integers use the 7-bit variable-length encoding,
 * and strings use the length-prefixed form of BinaryWriter and BinaryReader. Initialize sets
 * defaults for some fields. FormattedTextRecord nests arrays of FormatActionRecord and
 * TextFormatSpanRecord through RecordHelper, so the layouts of those element types become part of
 * its own layout.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using Sollavo.Core;
using Sollavo.Core.IO;
using Sollavo.Core.IO.Records;
using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;

namespace Sollavo.Runtime.Presentation.Records {
	/// <summary>
	/// Holds one row number, stored as a single 7-bit encoded integer; with OptIn JSON
	/// serialization, Row is the only member serialized because it is the only one marked
	/// JsonProperty.
	/// </summary>
	[Record(23, 1, typeof(RowPageBreakRecordSerializer), new Type[] { })]
	[JsonObject(MemberSerialization.OptIn)]
	public struct RowPageBreakRecord : IPresentationRecordReaderWriter, IRecordReader<PresentationRecordContext>, IRecordWriter<PresentationRecordContext>, IInitializable {
		#region Properties

		[JsonProperty, RecordFieldInfo(1, StartVersion = 1)]
		public Int32 Row { get; set; }

		#endregion

		#region Methods

		// Reads back exactly the one variable-length integer that Write emits; for example, Row
		// 300 is stored as the two bytes 0xAC 0x02, values 0 to 127 take one byte, and any
		// negative value takes five.
		public void Read(PresentationRecordContext context, RuntimeBinaryReader reader) {
			Row = reader.Read7BitEncodedInt();
		}

		public void Write(PresentationRecordContext context, BinaryWriter writer) {
			writer.Write7BitEncodedInt(Row);
		}

		public void Initialize() {
			Row = 0;
		}

		#endregion

	}

	/// <summary>
	/// Column counterpart of RowPageBreakRecord, with the same single-integer layout; only the
	/// member name and the numbers in the Record attribute differ.
	/// </summary>
	[Record(24, 1, typeof(ColPageBreakRecordSerializer), new Type[] { })]
	[JsonObject(MemberSerialization.OptIn)]
	public struct ColPageBreakRecord : IPresentationRecordReaderWriter, IRecordReader<PresentationRecordContext>, IRecordWriter<PresentationRecordContext>, IInitializable {
		#region Properties

		[JsonProperty, RecordFieldInfo(1, StartVersion = 1)]
		public Int32 Col { get; set; }

		#endregion

		#region Methods

		public void Read(PresentationRecordContext context, RuntimeBinaryReader reader) {
			Col = reader.Read7BitEncodedInt();
		}

		public void Write(PresentationRecordContext context, BinaryWriter writer) {
			writer.Write7BitEncodedInt(Col);
		}

		public void Initialize() {
			Col = 0;
		}

		#endregion

	}

	/// <summary>
	/// Describes a row range from Start to End with a hidden flag and a height; the binary layout
	/// is Start, End, Hidden, then Height in whatever form ReadDimension and the Dimension overload
	/// of Write use.
	/// </summary>
	[Record(7, 1, typeof(RowFormatRecordSerializer), new Type[] { })]
	[JsonObject(MemberSerialization.OptIn)]
	public struct RowFormatRecord : IPresentationRecordReaderWriter, IRecordReader<PresentationRecordContext>, IRecordWriter<PresentationRecordContext>, IInitializable {
		#region Fields

		[JsonProperty, RecordFieldInfo(1, StartVersion = 1)]
		public Int32 Start;
		[JsonProperty, RecordFieldInfo(2, StartVersion = 1)]
		public Int32 End;
		[JsonProperty, RecordFieldInfo(3, StartVersion = 1)]
		public Boolean Hidden;
		[JsonProperty, RecordFieldInfo(4, StartVersion = 1)]
		public Dimension Height;

		#endregion

		#region Methods

		// The four reads follow the same order as the four writes in Write; swapping any two would
		// misassign fields and shift every later value in the stream.
		public void Read(PresentationRecordContext context, RuntimeBinaryReader reader) {
			Start = reader.Read7BitEncodedInt();
			End = reader.Read7BitEncodedInt();
			Hidden = reader.ReadBoolean();
			Height = reader.ReadDimension();
		}

		public void Write(PresentationRecordContext context, BinaryWriter writer) {
			writer.Write7BitEncodedInt(Start);
			writer.Write7BitEncodedInt(End);
			// Hidden goes through BinaryWriter.Write(Boolean) as one byte, matched by ReadBoolean.
			writer.Write(Hidden);
			writer.Write(Height);
		}

		// Only Height gets a default, Dimension.Invalid; Start, End and Hidden keep whatever
		// values the struct already held.
		public void Initialize() {
			Height = Dimension.Invalid;
		}

		#endregion
	}

	/// <summary>
	/// Column counterpart of RowFormatRecord, using Width in place of Height, with the same
	/// four-field layout and order.
	/// </summary>
	[Record(8, 1, typeof(ColFormatRecordSerializer), new Type[] { })]
	[JsonObject(MemberSerialization.OptIn)]
	public struct ColFormatRecord : IPresentationRecordReaderWriter, IRecordReader<PresentationRecordContext>, IRecordWriter<PresentationRecordContext>, IInitializable {
		#region Fields

		[JsonProperty, RecordFieldInfo(1, StartVersion = 1)]
		public Int32 Start;
		[JsonProperty, RecordFieldInfo(2, StartVersion = 1)]
		public Int32 End;
		[JsonProperty, RecordFieldInfo(3, StartVersion = 1)]
		public Boolean Hidden;
		[JsonProperty, RecordFieldInfo(4, StartVersion = 1)]
		public Dimension Width;

		#endregion

		#region Methods

		public void Read(PresentationRecordContext context, RuntimeBinaryReader reader) {
			Start = reader.Read7BitEncodedInt();
			End = reader.Read7BitEncodedInt();
			Hidden = reader.ReadBoolean();
			Width = reader.ReadDimension();
		}

		public void Write(PresentationRecordContext context, BinaryWriter writer) {
			writer.Write7BitEncodedInt(Start);
			writer.Write7BitEncodedInt(End);
			writer.Write(Hidden);
			writer.Write(Width);
		}

		// Unlike RowFormatRecord, which defaults Height to Dimension.Invalid, Width defaults to
		// Dimension.Zero; Start, End and Hidden are left untouched.
		public void Initialize() {
			Width = Dimension.Zero;
		}


		#endregion
	}

	/// <summary>
	/// Three integers written as 7-bit encoded values in the order CellFormat, TextFormat,
	/// ValueFormat, and read back in that same order.
	/// </summary>
	[Record(9, 1, typeof(FormatTupleRecordSerializer), new Type[] { })]
	[JsonObject(MemberSerialization.OptIn)]
	public struct FormatTupleRecord : IPresentationRecordReaderWriter, IRecordReader<PresentationRecordContext>, IRecordWriter<PresentationRecordContext>, IInitializable {
		#region Fields

		[JsonProperty, RecordFieldInfo(1, StartVersion = 1)]
		public Int32 CellFormat;
		[JsonProperty, RecordFieldInfo(2, StartVersion = 1)]
		public Int32 TextFormat;
		[JsonProperty, RecordFieldInfo(3, StartVersion = 1)]
		public Int32 ValueFormat;

		#endregion

		#region Methods

		public void Read(PresentationRecordContext context, RuntimeBinaryReader reader) {
			CellFormat = reader.Read7BitEncodedInt();
			TextFormat = reader.Read7BitEncodedInt();
			ValueFormat = reader.Read7BitEncodedInt();
		}

		public void Write(PresentationRecordContext context, BinaryWriter writer) {
			writer.Write7BitEncodedInt(CellFormat);
			writer.Write7BitEncodedInt(TextFormat);
			writer.Write7BitEncodedInt(ValueFormat);
		}

		// Sets nothing, so all three values stay as they were, which for a default-constructed
		// struct means zero.
		public void Initialize() {
		}

		#endregion
	}

	/// <summary>
	/// Stores an axis, an index and a binding as three 7-bit encoded integers, with the axis kept
	/// as its underlying integer value.
	/// </summary>
	[Record(10, 1, typeof(RowColVisibilityRecordSerializer), new Type[] { })]
	[JsonObject(MemberSerialization.OptIn)]
	public struct RowColVisibilityRecord : IPresentationRecordReaderWriter, IRecordReader<PresentationRecordContext>, IRecordWriter<PresentationRecordContext>, IInitializable {
		#region Fields

		[JsonProperty, RecordFieldInfo(1, StartVersion = 1)]
		public MatrixAxis Axis;
		[JsonProperty, RecordFieldInfo(2, StartVersion = 1)]
		public Int32 Index;
		[JsonProperty, RecordFieldInfo(3, StartVersion = 1)]
		public Int32 Binding;

		#endregion

		#region Methods

		public void Read(PresentationRecordContext context, RuntimeBinaryReader reader) {
			// The cast from the stored integer to MatrixAxis does no range check, so a number with
			// no named enum member is kept as it is.
			Axis = (MatrixAxis)reader.Read7BitEncodedInt();
			Index = reader.Read7BitEncodedInt();
			Binding = reader.Read7BitEncodedInt();
		}

		public void Write(PresentationRecordContext context, BinaryWriter writer) {
			writer.Write7BitEncodedInt((Int32)Axis);
			writer.Write7BitEncodedInt(Index);
			writer.Write7BitEncodedInt(Binding);
		}

		public void Initialize() {
		}

		#endregion
	}

	/// <summary>
	/// Nine fields: two strings framing seven integers, two of which are enum values stored as
	/// integers; Read and Write both walk them in attribute-number order, 1 through 9.
	/// </summary>
	[Record(11, 1, typeof(SheetSectionRecordSerializer), new Type[] { })]
	[JsonObject(MemberSerialization.OptIn)]
	public struct SheetSectionRecord : IPresentationRecordReaderWriter, IRecordReader<PresentationRecordContext>, IRecordWriter<PresentationRecordContext>, IInitializable {
		#region Fields

		[JsonProperty, RecordFieldInfo(1, StartVersion = 1)]
		public String Id;
		[JsonProperty, RecordFieldInfo(2, StartVersion = 1)]
		public SectionOrientation Orientation;
		[JsonProperty, RecordFieldInfo(3, StartVersion = 1)]
		public SheetSectionType SectionType;
		[JsonProperty, RecordFieldInfo(4, StartVersion = 1)]
		public Int32 Start;
		[JsonProperty, RecordFieldInfo(5, StartVersion = 1)]
		public Int32 Stride;
		[JsonProperty, RecordFieldInfo(6, StartVersion = 1)]
		public Int32 MinVisibleRecords;
		[JsonProperty, RecordFieldInfo(7, StartVersion = 1)]
		public Int32 MaxVisibleRecords;
		[JsonProperty, RecordFieldInfo(8, StartVersion = 1)]
		public Int32 BoundArray;
		[JsonProperty, RecordFieldInfo(9, StartVersion = 1)]
		public String ActiveRecordName;

		#endregion

		#region Methods

		public void Read(PresentationRecordContext context, RuntimeBinaryReader reader) {
			// ReadString reads the length-prefixed string produced by BinaryWriter.Write(String);
			// a stored empty string comes back as empty, never null.
			Id = reader.ReadString();
			Orientation = (SectionOrientation)reader.Read7BitEncodedInt();
			SectionType = (SheetSectionType)reader.Read7BitEncodedInt();
			Start = reader.Read7BitEncodedInt();
			Stride = reader.Read7BitEncodedInt();
			MinVisibleRecords = reader.Read7BitEncodedInt();
			MaxVisibleRecords = reader.Read7BitEncodedInt();
			BoundArray = reader.Read7BitEncodedInt();
			ActiveRecordName = reader.ReadString();
		}

		public void Write(PresentationRecordContext context, BinaryWriter writer) {
			// BinaryWriter.Write(String) throws on null, so a null Id is written as an empty
			// string instead; after a round trip, a null Id therefore reads back as empty.
			if (string.IsNullOrEmpty(Id)) {
				writer.Write(string.Empty);
			} else {
				writer.Write(Id);
			}

			// Both enums are written as their integer values and cast back on read, so renumbering
			// enum members would change the meaning of stored data.
			writer.Write7BitEncodedInt((Int32)Orientation);
			writer.Write7BitEncodedInt((Int32)SectionType);
			writer.Write7BitEncodedInt(Start);
			writer.Write7BitEncodedInt(Stride);
			writer.Write7BitEncodedInt(MinVisibleRecords);
			writer.Write7BitEncodedInt(MaxVisibleRecords);
			writer.Write7BitEncodedInt(BoundArray);

			// Same null guard as for Id, so a null ActiveRecordName also reads back as an empty
			// string.
			if (string.IsNullOrEmpty(ActiveRecordName)) {
				writer.Write(string.Empty);
			} else {
				writer.Write(ActiveRecordName);
			}
		}

		// Sets both strings to empty; the integer and enum fields keep their current values.
		public void Initialize() {
			Id = String.Empty;
			ActiveRecordName = String.Empty;
		}

		#endregion
	}

	/// <summary>
	/// An index paired with an action string; it also serves as the element type of
	/// FormattedTextRecord.FormattingActions, so its layout is part of that record's layout.
	/// </summary>
	[Record(12, 1, typeof(FormatActionRecordSerializer), new Type[] { })]
	[JsonObject(MemberSerialization.OptIn)]
	public struct FormatActionRecord : IPresentationRecordReaderWriter, IRecordReader<PresentationRecordContext>, IRecordWriter<PresentationRecordContext>, IInitializable {
		#region Fields

		[JsonProperty, RecordFieldInfo(1, StartVersion = 1)]
		public Int32 Index;
		[JsonProperty, RecordFieldInfo(2, StartVersion = 1)]
		public String Action;

		#endregion

		#region Methods

		public void Read(PresentationRecordContext context, RuntimeBinaryReader reader) {
			Index = reader.Read7BitEncodedInt();
			Action = reader.ReadString();
		}

		public void Write(PresentationRecordContext context, BinaryWriter writer) {
			writer.Write7BitEncodedInt(Index);

			// A null Action is written as an empty string, because BinaryWriter.Write(String)
			// rejects null.
			if (string.IsNullOrEmpty(Action)) {
				writer.Write(string.Empty);
			} else {
				writer.Write(Action);
			}
		}

		public void Initialize() {
			Action = string.Empty;
		}

		#endregion
	}

	/// <summary>
	/// Start, End and TextFormat as three 7-bit encoded integers; it also serves as the element
	/// type of FormattedTextRecord.Formatting.
	/// </summary>
	[Record(13, 1, typeof(TextFormatSpanRecordSerializer), new Type[] { })]
	[JsonObject(MemberSerialization.OptIn)]
	public struct TextFormatSpanRecord : IPresentationRecordReaderWriter, IRecordReader<PresentationRecordContext>, IRecordWriter<PresentationRecordContext>, IInitializable {
		#region Fields

		[JsonProperty, RecordFieldInfo(1, StartVersion = 1)]
		public Int32 Start;
		[JsonProperty, RecordFieldInfo(2, StartVersion = 1)]
		public Int32 End;
		[JsonProperty, RecordFieldInfo(3, StartVersion = 1)]
		public Int32 TextFormat;

		#endregion

		#region Methods

		public void Read(PresentationRecordContext context, RuntimeBinaryReader reader) {
			Start = reader.Read7BitEncodedInt();
			End = reader.Read7BitEncodedInt();
			TextFormat = reader.Read7BitEncodedInt();
		}

		public void Write(PresentationRecordContext context, BinaryWriter writer) {
			writer.Write7BitEncodedInt(Start);
			writer.Write7BitEncodedInt(End);
			writer.Write7BitEncodedInt(TextFormat);
		}

		public void Initialize() {
		}

		#endregion
	}


	/// <summary>
	/// Text followed by two nested arrays, first the actions and then the spans, all under one
	/// context.
	/// </summary>
	[Record(14, 1, typeof(FormattedTextRecordSerializer), new Type[] { })]
	[JsonObject(MemberSerialization.OptIn)]
	public struct FormattedTextRecord : IPresentationRecordReaderWriter, IRecordReader<PresentationRecordContext>, IRecordWriter<PresentationRecordContext>, IInitializable {
		#region Fields

		[JsonProperty, RecordFieldInfo(1, StartVersion = 1)]
		public String Text;
		[JsonProperty, RecordFieldInfo(2, StartVersion = 1)]
		public FormatActionRecord[] FormattingActions;
		[JsonProperty, RecordFieldInfo(3, StartVersion = 1)]
		public TextFormatSpanRecord[] Formatting;

		#endregion

		#region Methods

		public void Read(PresentationRecordContext context, RuntimeBinaryReader reader) {
			Text = reader.ReadString();

			// The arrays are read after Text, actions first and spans second, each through
			// RecordHelper with the same context; each element's bytes follow its own struct's
			// Read.
			FormattingActions = RecordHelper.ReadArray<PresentationRecordContext, FormatActionRecord>(context, reader);
			Formatting = RecordHelper.ReadArray<PresentationRecordContext, TextFormatSpanRecord>(context, reader);
		}

		public void Write(PresentationRecordContext context, BinaryWriter writer) {
			if (string.IsNullOrEmpty(Text)) {
				writer.Write(string.Empty);
			} else {
				writer.Write(Text);
			}

			// The arrays are passed to WriteArray as they stand, in the same order that Read
			// expects: actions first, then spans.
			RecordHelper.WriteArray(context, writer, FormattingActions);
			RecordHelper.WriteArray(context, writer, Formatting);
		}

		// Gives both arrays a zero-length instance instead of null; Text is not set here.
		public void Initialize() {
			FormattingActions = new FormatActionRecord[0];
			Formatting = new TextFormatSpanRecord[0];
		}

		#endregion
	}

}
