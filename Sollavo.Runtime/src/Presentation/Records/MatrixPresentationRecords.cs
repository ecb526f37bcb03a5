/*
 * Two binary- and JSON-serializable presentation records live here. One describes a single matrix
 * cell; the other describes a sheet's print area. Each record's Read and Write handle its fields
 * in one fixed sequence, so the two methods must stay in step. The cell record is also its own
 * uniform id. Once its owner has assigned Sheet and Context, it resolves formats, bound ids and
 * formatted text through them. Most of its mutating members throw InvalidOperationException; only
 * ApplyCellFormat stores a change. The print-area record writes null strings as empty strings and
 * can set all its strings to empty through Initialize.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Sollavo.Core;
using Sollavo.Core.IO;
using Sollavo.Core.IO.Records;
using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Presentation.Delta;
using Sollavo.Runtime.Presentation.Standard;
using Sollavo.Runtime.UniformIds;
using Presentation_ValueFormat = Sollavo.Runtime.Calculation.Formatting.ValueFormat;

namespace Sollavo.Runtime.Presentation.Records {
	/// <summary>
	/// Mutable struct: the lazily built format key and the formatted-text cache live inside
	/// whichever copy computed them, so a copy taken earlier does not see them.
	/// </summary>
	[DebuggerDisplay("MatrixCellPresentationRecord({CellPosition})")]
	[Record(15, 2, typeof(MatrixCellPresentationRecordSerializer))]
	[JsonObject(MemberSerialization.OptIn)]
	public struct MatrixCellPresentationRecord
		: IPresentationRecordReaderWriter, IMatrixCellPresentation,
		INavigableByUniformId, IUniformIdSegment, IUniformId {

		[RecordFieldInfo(1, StartVersion = 1)]
		[JsonProperty]
        public int TabOrder {
			get { return _taborder; }
			set { _taborder = value; }
        }

		[RecordFieldInfo(2, StartVersion = 1)]
		[JsonProperty]
        public int PresentationGroupId {
			get { return _presentationgroupid; }
			set { _presentationgroupid = value; }
        }

		
		/// <summary>
		/// Key passed to Context for the cell, text and value format lookups; it is not changed by
		/// ApplyCellFormat.
		/// </summary>
		[JsonProperty]
		[RecordFieldInfo(3, StartVersion = 1)]
		public int FormatTuple;
		
		/// <summary>
		/// Resolved to a uniform id through Context.GetUniformId each time BoundCellId is read.
		/// </summary>
		[JsonProperty]
		[RecordFieldInfo(4, StartVersion = 1)]
		public int BindingId;

		[JsonProperty]
		[RecordFieldInfo(5, StartVersion = 1)]
		public CellPresentationType PresentationTypeHint {
			get { return _presentationtypehint; }
			set { _presentationtypehint = value; }
		}

		[JsonProperty]
		[RecordFieldInfo(6, StartVersion = 1)]
		public CellPresentationLockState LockState {
			get { return _lockstate; }
			set { _lockstate = value; }
		}

		/// <summary>
		/// A negative value makes GetFormattedText return null instead of building text from the
		/// payload.
		/// </summary>
		[JsonProperty]
		[RecordFieldInfo(7, StartVersion = 1)]
		public int FormattedTextId;

		/// <summary>
		/// The row and position that this formatting applies to
		/// </summary>
		[JsonProperty]
		[RecordFieldInfo(8, StartVersion = 1)]
		public MatrixPos CellPosition {
			get { return _cellposition; }
			set { _cellposition = value; }
		}

		[JsonProperty]
		[RecordFieldInfo(9, StartVersion = 1)]
		public bool IsMerged {
			get { return _ismerged; }
			set { _ismerged = value; }
		}

		[JsonProperty]
		[RecordFieldInfo(10, StartVersion = 1)]
		public bool IsMergedHead {
			get { return _ismergedhead; }
			set { _ismergedhead = value; }
		}

		[JsonProperty]
		[RecordFieldInfo(11, StartVersion = 1)]
		public MatrixRange MergedRange {
			get { return _mergedrange; }
			set { _mergedrange = value; }
		}

		[JsonProperty]
		[RecordFieldInfo(12, StartVersion = 2)]
		public PrivateDataType PrivateData {
			get { return _privateData; }
			set { _privateData = value; }
		}

		#region Payload fields (loaded with separate bulk reads)
		/// <summary>
		/// The text and embedded formatting style information
		/// </summary>
		public FormattedTextRecord FormattedTextRecord;
		#endregion
		#region Non-serialized fields
		/// <summary>
		/// Backing fields that Read and Write touch directly, bypassing the property setters.
		/// </summary>
		private int _taborder;
		private int _presentationgroupid;
		private CellPresentationType _presentationtypehint;
		private CellPresentationLockState _lockstate;
		private MatrixPos _cellposition;
		private bool _ismerged;
		private bool _ismergedhead;
		private MatrixRange _mergedrange;
		private PrivateDataType _privateData;
		/// <summary>
		/// Assigned by the owner through the internal Context setter; until then every format,
		/// binding and formatted-text lookup has no context to query.
		/// </summary>
		private FormPresenationRecordCacheContext _context;
		/// <summary>
		/// Cache filled by GetFormattedText and returned on later calls without rebuilding.
		/// </summary>
		private IFormattedText _formattedText;
		#endregion

		/// <summary>
		/// Fields are read in exactly the order Write emits them; reordering either method shifts
		/// every later field. The context argument is not used.
		/// </summary>
		public void Read(PresentationRecordContext context, RuntimeBinaryReader reader) {
			_taborder = reader.Read7BitEncodedInt();
			_presentationgroupid = reader.Read7BitEncodedInt();
			FormatTuple = reader.Read7BitEncodedInt();
			BindingId = reader.Read7BitEncodedInt();
			_presentationtypehint = (CellPresentationType) reader.Read7BitEncodedInt();
			_lockstate = (CellPresentationLockState) reader.Read7BitEncodedInt();
			FormattedTextId = reader.Read7BitEncodedInt();
			_cellposition = reader.ReadMatrixPos();
			_ismerged = reader.ReadBoolean();
			_ismergedhead = reader.ReadBoolean();
			_mergedrange = reader.ReadMatrixRange();
		}

		/// <summary>
		/// Mirror of Read; any field added here must be read at the same point there.
		/// </summary>
		public void Write(PresentationRecordContext context, BinaryWriter writer) {
			writer.Write7BitEncodedInt(_taborder);
			writer.Write7BitEncodedInt(_presentationgroupid);
			writer.Write7BitEncodedInt(FormatTuple);
			writer.Write7BitEncodedInt(BindingId);
			writer.Write7BitEncodedInt((int) _presentationtypehint);
			writer.Write7BitEncodedInt((int) _lockstate);
			writer.Write7BitEncodedInt(FormattedTextId);
			writer.Write(_cellposition);
			writer.Write(_ismerged);
			writer.Write(_ismergedhead);
			writer.Write(_mergedrange);
		}

		#region IMatrixCellPresentationRecord implementation
		/// <summary>
		/// The getter is private, so only members of this record read the context.
		/// </summary>
		internal FormPresenationRecordCacheContext Context {
			private get { return _context; }
			set { _context = value; }
		}

		/// <summary>
		/// The record is its own id and its own segment (see Segment), with CellPosition as the
		/// segment value.
		/// </summary>
		public IUniformId UniformId => this;

		public INavigableByUniformId ParentNavigator => Sheet;

		/// <summary>
		/// A cell is a leaf in the id tree, so asking for a child always throws.
		/// </summary>
		public IHasUniformId GetChild(IUniformIdSegment segment) {
			throw new InvalidOperationException();
		}

		public ISheetPresentation Sheet {
			get { return _sheet; }
			set { _sheet = value; }
		}

		private ISheetPresentation _sheet;
		/// <summary>
		/// Holds (sheet index, cell position); created on the first CellFormat read and reused
		/// afterwards, so later changes to Sheet or CellPosition do not update it.
		/// </summary>
		private Tuple<int, MatrixPos> _fmtAltKey;

		public ICellFormat CellFormat {
			get {
				// The null-coalescing assignment builds the key once, and Sheet must already be
				// set for that to work.
				return Context.GetItem(FormatTuple, _fmtAltKey ?? (_fmtAltKey = new Tuple<int, MatrixPos>(Sheet.Index, CellPosition)));
			}
		}

		public TextFormat TextFormat {
			get { return Context.GetTextFormat(FormatTuple, true); }
		}
		public Presentation_ValueFormat ValueFormat {
			get { return Context.GetValueFormat(FormatTuple, true); }
		}

		/// <summary>
		/// The id can be read, but the setter always throws.
		/// </summary>
		public IUniformId BoundCellId {
			get {
				return Context.GetUniformId(BindingId);
			}
			set {
				throw new InvalidOperationException();
			}
		}

		public void SetCellFormatByIndex(int idx) {
			throw new InvalidOperationException();
		}

		/// <summary>
		/// A null result from ApplyDelta stores nothing. Otherwise the new format is stored under a
		/// fresh (sheet index, position) tuple. Tuple equality compares components, so it equals
		/// _fmtAltKey for the same sheet and cell.
		/// </summary>
		public void ApplyCellFormat(CellFormatDelta format) {
			var newFormat = CellFormat.ApplyDelta(format);
			if(newFormat == null) return;
			Context.SetItem(new Tuple<int, MatrixPos>(Sheet.Index, CellPosition), newFormat);
		}

		public void ApplyTextFormat(TextFormatDelta format) {
			throw new InvalidOperationException();
		}
		public void ApplyValueFormat(ValueFormatDelta format) {
			throw new InvalidOperationException();
		}

		/// <summary>
		/// A cached result is returned even when createIfNotFound is true. Without a cache,
		/// createIfNotFound true throws because this record cannot create text. A negative
		/// FormattedTextId returns null and leaves nothing cached.
		/// </summary>
		public IFormattedText GetFormattedText(bool createIfNotFound) {
			if(_formattedText != null) return _formattedText;
			if (createIfNotFound) throw new InvalidOperationException();
			if (FormattedTextId < 0) return null;
			// Built from the payload record, which is filled by a separate bulk read and not by
			// Read.
			var t = new FormattedText();
			t.Text = FormattedTextRecord.Text;
			// Runs are applied in array order. For Text "Total 12" and one run with Start 6 and
			// End 8, ApplyFormat(6, 8, format) is called once with that run's text format.
			for(int i=0; i<FormattedTextRecord.Formatting.Length; i++) {
				var f = FormattedTextRecord.Formatting[i];
				t.ApplyFormat(f.Start, f.End, Context.GetTextFormat(f.TextFormat, false));
			}
			// Cached only in this struct instance; see the note on the type.
			_formattedText = t;
			return _formattedText;
		}

		public void ClearFormattedText() {
			throw new InvalidOperationException();
		}

		/// <summary>
		/// Not marked for JSON or record serialization, so it is lost on round trips.
		/// </summary>
		public bool Watched { get; set; }

		public void SetCellFormat(ICellFormat cellFormat) {
			throw new InvalidOperationException();
		}

		/// <summary>
		/// Reads _sheet directly, so Sheet must be set first.
		/// </summary>
		public ColFormat Column
		{
			get { return _sheet.ColFormats.GetFormat(CellPosition.Column); }
		}

		public RowFormat Row
		{
			get { return _sheet.RowFormats.GetFormat(CellPosition.Row); }
		}

		#endregion

		#region IUniformId Implementations

		public bool Equals(IUniformId other) {
			return this.IsEqualTo(other);
        }
		/// <summary>
		/// Ordering is delegated to the shared extension so that all id types compare consistently.
		/// </summary>
		public int CompareTo(IUniformId other) {
			return UniformIdExtensions.CompareTo(this, other);
        }

		/// <summary>
		/// Resolved through Sheet on every call, so the parent follows whatever sheet is currently
		/// assigned.
		/// </summary>
		public IUniformId Parent => Sheet.UniformId;
		public IUniformIdSegment Segment => this;
		public IUniformId CreateChildId(IUniformIdSegment segment) {
			throw new InvalidOperationException();
		}
		public UniformIdAxis Axis => Structure.Forms.Common.FormsetUniformIdAxis.MatrixCell;
		public object Value => CellPosition;
		/// <summary>
		/// Unboxes the MatrixPos value, so T must be MatrixPos, object or an interface MatrixPos
		/// implements; any other T throws InvalidCastException.
		/// </summary>
		public T GetValue<T>() { return (T) ((IUniformIdSegment) this).Value; }


		#endregion

		/// <summary>
		/// Intentionally empty: a default struct is already a valid starting state for this record.
		/// </summary>
		public void Initialize() {
		}
	}

	/// <summary>
	/// The area of a sheet to be printed.
	/// </summary>
	[Record(16, 1, typeof(SheetPrintAreaRecordSerializer))]
	[JsonObject(MemberSerialization.OptIn)]
	public struct SheetPrintAreaRecord  : IPresentationRecordReaderWriter {

		/// <summary>
		/// The id of this print area. Typically this will be the null string, but this can be used
		/// to save certain print areas from being deleted when a new print area is added.
		/// <para>
		/// Note that print areas with the same Id will always be printed compounded together (the union set of
		/// the print areas will be printed).
		/// </para></summary>
		[JsonProperty]
		[RecordFieldInfo(1, StartVersion = 1)]
		public string Id;
		/// <summary>
		/// The bounds of this print area
		/// </summary>
		[JsonProperty]
		[RecordFieldInfo(2, StartVersion = 1)]
		public MatrixRange PrintArea;
		/// <summary>
		/// The left margin
		/// </summary>
		[JsonProperty]
		[RecordFieldInfo(3, StartVersion = 1)]
		public Dimension LeftMargin;
		/// <summary>
		/// The right margin
		/// </summary>
		[JsonProperty]
		[RecordFieldInfo(4, StartVersion = 1)]
		public Dimension RightMargin;
		/// <summary>
		/// The top margin
		/// </summary>
		[JsonProperty]
		[RecordFieldInfo(5, StartVersion = 1)]
		public Dimension TopMargin;
		/// <summary>
		/// The bottom margin
		/// </summary>
		[JsonProperty]
		[RecordFieldInfo(6, StartVersion = 1)]
		public Dimension BottomMargin;
		/// <summary>
		/// The header margin
		/// </summary>
		[JsonProperty]
		[RecordFieldInfo(7, StartVersion = 1)]
		public Dimension HeaderMargin;
		/// <summary>
		/// The footer margin
		/// </summary>
		[JsonProperty]
		[RecordFieldInfo(8, StartVersion = 1)]
		public Dimension FooterMargin;
		/// <summary>
		/// Any print options
		/// </summary>
		[JsonProperty]
		[RecordFieldInfo(9, StartVersion = 1)]
		public PrintAreaOptions Options;
		/// <summary>
		/// The title of this selection
		/// </summary>
		[JsonProperty]
		[RecordFieldInfo(10, StartVersion = 1)]
		public string Title;

		/// <summary>
		/// The scaling factor to use (percentage) [10-400]
		/// </summary>
		[JsonProperty]
		[RecordFieldInfo(11, StartVersion = 1)]
		public int PrintScale;

		/// <summary>
		/// The number of pages wide to print. 0 or less is no fit to width
		/// </summary>
		[JsonProperty]
		[RecordFieldInfo(12, StartVersion = 1)]
		public int PagesWide;

		/// <summary>
		/// The number of pages tall to print. 0 or less is no fit to height.
		/// </summary>
		[JsonProperty]
		[RecordFieldInfo(13, StartVersion = 1)]
		public int PagesTall;

		/// <summary>
		/// The paper size to use:
		/// </summary>
		[JsonProperty]
		[RecordFieldInfo(14, StartVersion = 1)]
		public PaperSize PaperSize;

		/// <summary>
		/// If restarting the numbering
		/// </summary>
		[JsonProperty]
		[RecordFieldInfo(15, StartVersion = 1)]
		public int FirstPageNumber;

		///<summary>Same as <see cref="PageLayoutRecord.Header"/>, but for this print area.</summary>
		[JsonProperty]
		[RecordFieldInfo(16, StartVersion = 1)]
		public string Header;

		///<summary>Same as <see cref="PageLayoutRecord.Footer"/>, but for this print area.</summary>
		[JsonProperty]
		[RecordFieldInfo(17, StartVersion = 1)]
		public string Footer;

		[JsonProperty]
		[RecordFieldInfo(18, StartVersion = 1)]
		public string PrintAreaLocal;

		/// <summary>
		/// Workbook-global row and column titles to print.
		/// </summary>
		[JsonProperty]
		[RecordFieldInfo(19, StartVersion = 1)]
		public string PrintTitles;

		[JsonProperty]
		[RecordFieldInfo(20, StartVersion = 1)]
		public string PrintTitlesLocal;

		/// <summary>
		/// Reads in exactly the order Write emits. Strings written by Write come back non-null, so
		/// a null Id or Title returns as "".
		/// </summary>
		public void Read(PresentationRecordContext context, RuntimeBinaryReader reader) {
			Id = reader.ReadString();
			PrintArea = reader.ReadMatrixRange();
			LeftMargin = reader.ReadDimension();
			RightMargin = reader.ReadDimension();
			TopMargin = reader.ReadDimension();
			BottomMargin = reader.ReadDimension();
			HeaderMargin = reader.ReadDimension();
			FooterMargin = reader.ReadDimension();
			// Enum values are stored and restored as their integer values.
			Options = (PrintAreaOptions) reader.Read7BitEncodedInt();
			Title = reader.ReadString();
			// Scale and page-fit values are stored as given. No clamping to the documented range
			// happens here.
			PrintScale = reader.Read7BitEncodedInt();
			PagesWide = reader.Read7BitEncodedInt();
			PagesTall = reader.Read7BitEncodedInt();
			PaperSize = (PaperSize) reader.Read7BitEncodedInt();
			FirstPageNumber = reader.Read7BitEncodedInt();
			Header = reader.ReadString();
			Footer = reader.ReadString();
			PrintAreaLocal = reader.ReadString();
			PrintTitles = reader.ReadString();
			PrintTitlesLocal = reader.ReadString();
        }

		public void Write(PresentationRecordContext context, BinaryWriter writer) {
			// BinaryWriter.Write(string) throws ArgumentNullException on null, so each string
			// field falls back to "" before writing.
			if(Id == null) writer.Write(""); else writer.Write(Id);
			writer.Write(PrintArea);
			writer.Write(LeftMargin);
			writer.Write(RightMargin);
			writer.Write(TopMargin);
			writer.Write(BottomMargin);
			writer.Write(HeaderMargin);
			writer.Write(FooterMargin);
			writer.Write7BitEncodedInt((int) Options);
			if(Title == null) writer.Write(""); else writer.Write(Title);
			writer.Write7BitEncodedInt(PrintScale);
			writer.Write7BitEncodedInt(PagesWide);
			writer.Write7BitEncodedInt(PagesTall);
			writer.Write7BitEncodedInt((int) PaperSize);
			writer.Write7BitEncodedInt(FirstPageNumber);
			if (Header == null) writer.Write(""); else writer.Write(Header);
			if (Footer == null) writer.Write(""); else writer.Write(Footer);
			if (PrintAreaLocal == null) writer.Write(""); else writer.Write(PrintAreaLocal);
			if (PrintTitles == null) writer.Write(""); else writer.Write(PrintTitles);
			if (PrintTitlesLocal == null) writer.Write(""); else writer.Write(PrintTitlesLocal);
		}

		/// <summary>
		/// Only the seven string fields are set. Numeric, range, margin and enum fields keep their
		/// default values, for example PrintScale 0.
		/// </summary>
		public void Initialize() {
			Id = Title = Header = Footer = PrintTitles = PrintAreaLocal = PrintTitlesLocal = "";
		}
		
	}

}
