/*
 * Presents one sheet of a form as a read-only view over a SheetPresentationRecord, building its
 * derived views only when they are first asked for. Format spans, visibility bindings, page
 * breaks, borders, center-across ranges and the cell matrix are kept in fields once built. Views
 * that depend on cell data first make sure the record is loaded through the shared cache context,
 * which may swap in a loaded record. Cell change watching is created on demand: MatrixCellChanges
 * subscribes observers and flags the watched cells, and NotifyCellChanged forwards a change to the
 * observers of that cell's position. Setters and editing methods throw InvalidOperationException.
 */
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.IO.Records;
using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Presentation.Standard;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;
using Sollavo.Runtime.UniformIds.Implementation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Runtime.Presentation.Records
{
    /// <summary>
    /// Implementation of ISheetPresentation that uses individual records to 
    /// provide access to the fields of a single sheet, with on-demand record loading.
    /// </summary>
    class SheetPresentation
        : NavigableChildBase<IFormPresentation, string, string>, 
        ISheetPresentation, ISupportCellNotification
    {
        /// <summary>
        /// Shared cache context: it loads the sheet record, resolves uniform ids for bindings, and
        /// serves border lookups through its IRecordItemCache&lt;int, ICellBorder&gt; interface.
        /// </summary>
        private readonly FormPresenationRecordCacheContext _context;
        private readonly IItemProvider<string, ISheetPrintArea> _printAreas;
        /// <summary>
        /// Not readonly because LoadIfNecessary passes it by ref to the context, which may replace
        /// it with the loaded record.
        /// </summary>
        private SheetPresentationRecord _record;
        private readonly IItemProvider<string, ISheetSection> _sections;

        /// <summary>
        /// The caches below stay null until their property is first read. ReloadRecord clears only
        /// _matrixCells, and the page-break setters may reset their own fields.
        /// </summary>
        IFormatSpans<ColFormat> _colFormatSpans;
        /// <summary>
        /// Created by the first MatrixCellChanges call. While it is null, nothing is subscribed and
        /// NotifyMatrixCellChanged returns at once.
        /// </summary>
        MatrixCellPresentationWatcher _matrixCellValueWatcher;
        IMatrix<IMatrixCellPresentation> _matrixCells;
        IList<RowColVisibilityBinding> _rowColVisibilityBindings;
        IFormatSpans<RowFormat> _rowFormatSpans;
        IEnumerable<int> _rowPageBreaks;
        IEnumerable<int> _colPageBreaks;
        IEnumerable<Tuple<MatrixRange, ICellBorder>> _topBorders = null;
        IEnumerable<Tuple<MatrixRange, ICellBorder>> _leftBorders = null;
        IEnumerable<Tuple<MatrixRange, ICellBorder>> _bottomBorders = null;
        IEnumerable<Tuple<MatrixRange, ICellBorder>> _rightBorders = null;
        IEnumerable<MatrixRange> _centerAcrossRanges = null;

        /// <summary>
        /// Registers ReloadAllRecords as the record's Reload callback, so a reload raised through
        /// the record marks every sibling sheet. The print area and section adaptors are built over
        /// the record held at this point.
        /// </summary>
        public SheetPresentation(IFormPresentation parent, SheetPresentationRecord record,
            FormPresenationRecordCacheContext context) : base(parent)
        {
            _record = record;
            _record.Reload = ReloadAllRecords;
            _context = context;
            _printAreas = new ArrayItemProvider<string, ISheetPrintArea>(new SheetPrintAreaRecordAdaptor(_record));
            _sections = new ArrayItemProvider<string, ISheetSection>(new SheetSectionRecordAdaptor(this, _record, _context));
        }

        /// <summary>
        /// Walks the parent form's sheets and resets each one that is a SheetPresentation, this one
        /// included. Each sheet then reloads its record and rebuilds its cell matrix on the next
        /// access that needs them.
        /// </summary>
        internal void ReloadAllRecords()
        {
            foreach (var container in Parent.Sheets.Items.OfType<SheetPresentation>())
            {
                container.ReloadRecord();
            }
        }

        /// <summary>
        /// Clearing Loaded makes the next LoadIfNecessary fetch the record again. Dropping
        /// _matrixCells makes SpreadsheetCells rebuild the matrix from that record.
        /// </summary>
        private void ReloadRecord()
        {
            _record.Loaded = false;
            _matrixCells = null;
        }

        /// <summary>
        /// The sheet name doubles as the id, and SheetPresentationAdaptor also looks sheets up by
        /// this name.
        /// </summary>
        public override string Id
        {
            get { return _record.Name; }
        }

        /// <summary>
        /// Only matrix-cell segments are resolved: the MatrixPos carried by the segment is looked
        /// up in SpreadsheetCells, which builds the matrix on first use. A segment on any other
        /// axis gives null.
        /// </summary>
        public override IHasUniformId GetChild(IUniformIdSegment segment)
        {
            if (segment.Axis.AxisId == FormsetUniformIdAxis.MatrixCell.AxisId)
            {
                MatrixPos matrixPos = segment.GetValue<MatrixPos>();
                return SpreadsheetCells.GetItem(matrixPos);
            }
            return null;
        }

        public string Name
        {
            get { return _record.Name; }
            set { throw new InvalidOperationException(); }
        }

        public IFormPresentation Form
        {
            get { return Parent; }
        }

        public int Index
        {
            get { return _record.Index; }
            set { throw new InvalidOperationException(); }
        }

        public MatrixRange SheetLimit
        {
            get { return _record.SheetLimit; }
            set { throw new InvalidOperationException(); }
        }

        public Dimension Height
        {
            get { return _record.Height; }
            set { throw new InvalidOperationException(); }
        }

        public Dimension Width
        {
            get { return _record.Width; }
            set { throw new InvalidOperationException(); }
        }

        public TabOrder TabOrder
        {
            get { return _record.TabOrder; }
            set { throw new InvalidOperationException(); }
        }

        public MatrixPos PrintTheseRows
        {
            get { return _record.PrintTheseRows; }
            set { throw new InvalidOperationException(); }
        }

        public IItemProvider<string, ISheetPrintArea> PrintAreas
        {
            get { return _printAreas; }
        }

        public IFormatSpans<RowFormat> RowFormats
        {
            get { return _rowFormatSpans ?? (_rowFormatSpans = GetRowFormatSpans()); }
        }

        public IFormatSpans<ColFormat> ColFormats
        {
            get { return _colFormatSpans ?? (_colFormatSpans = GetColFormatSpans()); }
        }

        public IEnumerable<RowColVisibilityBinding> RowColBindings
        {
            get { return _rowColVisibilityBindings ?? (_rowColVisibilityBindings = GetRowColVisibilityBindings()); }
        }

        public IItemProvider<string, ISheetSection> ExpandableSections
        {
            get { return _sections; }
        }

        public IEnumerable<MatrixRange> MergedRanges
        {
            get
            {
                // Merged ranges come only from the loaded record, so loading must happen before
                // the read.
                LoadIfNecessary();

                return _record.MergedRanges;
            }
        }

        public IMatrix<IMatrixCellPresentation> SpreadsheetCells
        {
            get { return _matrixCells ?? (_matrixCells = GetMatrixCells()); }
        }

        public IEnumerable<IPositionedCellPresentation> PositionedCells
        {
            get
            {
                // This view has no positioned cells, so AllCells consists of matrix cells alone.
                return Enumerable.Empty<IPositionedCellPresentation>();
            }
        }

        public IEnumerable<ICellPresentation> AllCells
        {
            // Union drops duplicates by default equality, so any cell reached twice through the
            // matrix is yielded once.
            get { return SpreadsheetCells.Items.Cast<ICellPresentation>().Union(PositionedCells); }
        }

        public IEnumerable<IGraphic> Graphics
        {
            get
            {
                // Lines come first, then images; Union drops a graphic that occurs twice.
                return _record.Lines.Cast<IGraphic>().Union(_record.Images.Cast<IGraphic>());
            }
        }

        /// <summary>
        /// Structural edits are not supported by this record-backed view; this and the members down
        /// to CreatePositionedCell throw.
        /// </summary>
        public void Merge(MatrixRange range)
        {
            throw new InvalidOperationException();
        }

        public void Unmerge(MatrixPos position)
        {
            throw new InvalidOperationException();
        }

        public void AddRowColVisibilityBinding(RowColVisibilityBinding binding)
        {
            throw new InvalidOperationException();
        }

        public void RemoveRowColVisibilityBinding(RowColVisibilityBinding binding)
        {
            throw new InvalidOperationException();
        }

        public ITextGraphic CreateTextGraphic()
        {
            throw new InvalidOperationException();
        }

        public ILineGraphic CreateLineGraphic()
        {
            throw new InvalidOperationException();
        }

        public IImageGraphic CreateImageGraphic()
        {
            throw new InvalidOperationException();
        }

        public IBarcodeGraphic CreateBarcodeGraphic()
        {
            throw new InvalidOperationException();
        }


        public IPositionedCellPresentation CreatePositionedCell()
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// The first call creates the watcher with the two range callbacks. Later calls reuse it,
        /// so all subscriptions on this sheet share one watcher.
        /// </summary>
        public IObservable<IMatrixCellPresentation> MatrixCellChanges(IEnumerable<MatrixRange> toWatch)
        {
            if (_matrixCellValueWatcher == null)
            {
                _matrixCellValueWatcher = new MatrixCellPresentationWatcher(WatchRangeAdded, WatchRangeRemoved);
            }
            return _matrixCellValueWatcher.GetMatrixCellPresentationObservable(toWatch);
        }

        public IObservable<IPositionedCellPresentation> PositionedCellChanges()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Caches a deferred query that projects the record's break entries to row numbers, so each
        /// enumeration reads the record again. Assigning a value replaces the query, and assigning
        /// null makes the next read rebuild it from the record.
        /// </summary>
        public IEnumerable<int> RowPageBreaks
        {
            get 
            {
                return _rowPageBreaks ?? (_rowPageBreaks = _record.RowPageBreaks
                    .Select(r => r.Row));
            }

            set { _rowPageBreaks = value; }
        }

        public IEnumerable<int> ColPageBreaks
        {
            get 
            {
                return _colPageBreaks ?? (_colPageBreaks = _record.ColPageBreaks
                    .Select(c => c.Col));
            }

            set { _colPageBreaks = value; }
        }

        /// <summary>
        /// Keeps the border entries with Top set and pairs each range with the border looked up by
        /// BorderId in the context cache. The cached value is a deferred query, so those lookups
        /// run on each enumeration. When the loaded record has no border list, a new empty list is
        /// returned and nothing is cached. An entry with Top and Left both set appears here and in
        /// LeftBorders.
        /// </summary>
        public IEnumerable<Tuple<MatrixRange, ICellBorder>> TopBorders
        {
            get
            {
                LoadIfNecessary();

                if (_record.Borders == null)
                    return new List<Tuple<MatrixRange, ICellBorder>>();

                // Implicit conversion of the context to its border-cache interface; the lambda
                // below captures this local.
                IRecordItemCache<int, ICellBorder> borderCache = _context;

                return _topBorders ?? (_topBorders = _record.Borders.Where(b => b.Top).Select(b => new Tuple<MatrixRange, ICellBorder>(b.Range, borderCache.GetItem(b.BorderId))));
            }
        }

        /// <summary>
        /// Same as TopBorders, keeping the entries whose Left flag is set.
        /// </summary>
        public IEnumerable<Tuple<MatrixRange, ICellBorder>> LeftBorders
        {
            get
            {
                LoadIfNecessary();

                if (_record.Borders == null)
                    return new List<Tuple<MatrixRange, ICellBorder>>();

                IRecordItemCache<int, ICellBorder> borderCache = _context;

                return _leftBorders ?? (_leftBorders = _record.Borders.Where(b => b.Left).Select(b => new Tuple<MatrixRange, ICellBorder>(b.Range, borderCache.GetItem(b.BorderId))));
            }
        }

        /// <summary>
        /// Same as TopBorders, keeping the entries whose Bottom flag is set.
        /// </summary>
        public IEnumerable<Tuple<MatrixRange, ICellBorder>> BottomBorders
        {
            get
            {
                LoadIfNecessary();

                if (_record.Borders == null)
                    return new List<Tuple<MatrixRange, ICellBorder>>();

                IRecordItemCache<int, ICellBorder> borderCache = _context;

                return _bottomBorders ?? (_bottomBorders = _record.Borders.Where(b => b.Bottom).Select(b => new Tuple<MatrixRange, ICellBorder>(b.Range, borderCache.GetItem(b.BorderId))));
            }
        }

        /// <summary>
        /// Same as TopBorders, keeping the entries whose Right flag is set.
        /// </summary>
        public IEnumerable<Tuple<MatrixRange, ICellBorder>> RightBorders
        {
            get
            {
                LoadIfNecessary();

                if (_record.Borders == null)
                    return new List<Tuple<MatrixRange, ICellBorder>>();

                IRecordItemCache<int, ICellBorder> borderCache = _context;

                return _rightBorders ?? (_rightBorders = _record.Borders.Where(b => b.Right).Select(b => new Tuple<MatrixRange, ICellBorder>(b.Range, borderCache.GetItem(b.BorderId))));
            }
        }

        /// <summary>
        /// Unlike the border views, the ranges are copied into a list once, so later reads do not
        /// enumerate the record again. A missing list gives a new, uncached empty list.
        /// </summary>
        public IEnumerable<MatrixRange> CenterAcrossRanges
        {
            get
            {
                LoadIfNecessary();

                if (_record.CenterAcrossRanges == null)
                    return new List<MatrixRange>();

                return _centerAcrossRanges ?? (_centerAcrossRanges = _record.CenterAcrossRanges.ToList());
            }
        }

        /// <summary>
        /// Only matrix cells are forwarded to watchers; other cell presentations are ignored.
        /// </summary>
        public void NotifyCellChanged(ICellPresentation cellPresentation)
        {
            var matrixCell = cellPresentation as IMatrixCellPresentation;
            if (matrixCell != null)
            {
                NotifyMatrixCellChanged(matrixCell);
            }
        }

        protected override UniformIdAxis GetUniformIdAxis()
        {
            return FormsetUniformIdAxis.Sheet;
        }

        /// <summary>
        /// Applies the record's spans in array order, each giving a height and hidden flag for rows
        /// Start to End. For example, a span with Start 3, End 5 and Hidden true applies new
        /// RowFormat(Height, true) to rows 3 through 5. With no spans at all, RowFormat.Default is
        /// applied from 1 to ExcelSpreadsheetHeight.
        /// </summary>
        private IFormatSpans<RowFormat> GetRowFormatSpans()
        {
            RowFormats rowFormats = new RowFormats();
            if (_record.RowFormatSpans.Length == 0)
            {
                rowFormats.ApplyFormat(1, SpreadsheetConstants.ExcelSpreadsheetHeight, RowFormat.Default);
            }
            else
            {
                for (int idx = 0; idx < _record.RowFormatSpans.Length; idx++)
                {
                    RowFormatRecord record = _record.RowFormatSpans[idx];
                    rowFormats.ApplyFormat(record.Start, record.End, new RowFormat(record.Height, record.Hidden));
                }
            }
            return rowFormats;
        }

        /// <summary>
        /// Same scheme as rows: spans set width and hidden flag in array order, and with no spans
        /// ColFormat.Default covers columns 1 to 256.
        /// </summary>
        private IFormatSpans<ColFormat> GetColFormatSpans()
        {
            ColumnFormats colFormats = new ColumnFormats();
            if (_record.ColFormatSpans.Length == 0)
            {
                colFormats.ApplyFormat(1, 256, ColFormat.Default);
            }
            else
            {
                for (int idx = 0; idx < _record.ColFormatSpans.Length; idx++)
                {
                    ColFormatRecord record = _record.ColFormatSpans[idx];
                    colFormats.ApplyFormat(record.Start, record.End, new ColFormat(record.Width, record.Hidden));
                }
            }
            return colFormats;
        }

        /// <summary>
        /// One binding per record entry, keeping axis and index and resolving the binding reference
        /// to a uniform id through the context. An empty array gives an empty list.
        /// </summary>
        private IList<RowColVisibilityBinding> GetRowColVisibilityBindings()
        {
            List<RowColVisibilityBinding> rowColBindings = new List<RowColVisibilityBinding>();
            for (int idx = 0; idx < _record.RowColVisibility.Length; idx++)
            {
                RowColVisibilityRecord record = _record.RowColVisibility[idx];
                rowColBindings.Add(new RowColVisibilityBinding(record.Axis, record.Index, _context.GetUniformId(record.Binding)));
            }
            return rowColBindings;
        }

        /// <summary>
        /// Loads only when the record is flagged unloaded. Because _record goes by ref, the context
        /// can replace it, and later reads through _record see the loaded record.
        /// </summary>
        private void LoadIfNecessary()
        {
            if (_record.Loaded == false)
            {
                _context.LoadSheetPresentationRecord(ref _record);
            }
        }

        /// <summary>
        /// Loads the record and then places each cell record into a matrix sized to the full
        /// spreadsheet. The records themselves are the cell presentations stored in the matrix.
        /// </summary>
        private IMatrix<IMatrixCellPresentation> GetMatrixCells()
        {
            LoadIfNecessary();

            MatrixWithSetItem<IMatrixCellPresentation> spreadsheet =
                    new MatrixWithSetItem<IMatrixCellPresentation>(SpreadsheetConstants.ExcelSpreadsheetHeight, SpreadsheetConstants.ExcelSpreadsheetWidth, CellFactory, CellNotNull);

            for (int idx = 0; idx < _record.SpreadsheetCells.Length; idx++)
            {
                MatrixCellPresentationRecord record = _record.SpreadsheetCells[idx];
                // Each cell is given the context and this sheet before it is stored in the matrix.
                record.Context = _context;
                record.Sheet = this;

                // An id of -1 means the cell has no formatted text. Otherwise the id indexes the
                // sheet's FormattedText array: id 0 attaches FormattedText[0].
                if (record.FormattedTextId > -1)
                {
                    record.FormattedTextRecord = _record.FormattedText[record.FormattedTextId];
                }

                spreadsheet.SetItem(record.CellPosition, record);
            }

            return spreadsheet;
        }


        /// <summary>
        /// Returns true for any non-null cell; it is passed to the matrix together with
        /// CellFactory.
        /// </summary>
        private static bool CellNotNull(IMatrixCellPresentation arg)
        {
            return arg != null;
        }

        /// <summary>
        /// Any request for a new cell throws; cells only enter the matrix through SetItem in
        /// GetMatrixCells.
        /// </summary>
        private IMatrixCellPresentation CellFactory(MatrixPos arg)
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// The watcher calls this when a range loses its subscription. Reading SpreadsheetCells
        /// here may first load the record and build the matrix.
        /// </summary>
        private void WatchRangeRemoved(MatrixRange range)
        {
            foreach (IMatrixCellPresentation cell in SpreadsheetCells.ItemsInRange(range))
            {
                cell.Watched = false;
            }
        }

        /// <summary>
        /// The watcher calls this when a range gains a subscription; it flags each cell in the
        /// range as watched.
        /// </summary>
        private void WatchRangeAdded(MatrixRange range)
        {
            foreach (IMatrixCellPresentation cell in SpreadsheetCells.ItemsInRange(range))
            {
                cell.Watched = true;
            }
        }

        /// <summary>
        /// Returns quietly when no watcher exists yet or when no observer covers the cell's
        /// position. Otherwise each observer for that position is told of the change.
        /// </summary>
        private void NotifyMatrixCellChanged(IMatrixCellPresentation cellPresentation)
        {
            if (_matrixCellValueWatcher == null)
            {
                return;
            }
            var watchers = _matrixCellValueWatcher.Data(cellPresentation.CellPosition);
            if (watchers == null)
            {
                return;
            }
            foreach (var observer in watchers)
            {
                observer.NotifyCellChanged(cellPresentation);
            }
        }
    }
}
