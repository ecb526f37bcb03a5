/*
 * Holds the content of one sheet of a form: a matrix of cells created on demand by CellFactory,
 * plus positioned cells, graphics, merged ranges, row and column formats, print areas and
 * expandable sections. Merge rewrites every slot of a range into one head and body cells that
 * point at it, and Unmerge reverses this. Cell changes reach views through NotifyCellChanged,
 * which routes matrix cells to observables held by a lazily created watcher. The watcher's add and
 * remove callbacks flip each existing cell's Watched flag, and CellFactory sets that flag for
 * cells created later inside a watched range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Subjects;
using Sollavo.Core.Collections;
using Sollavo.Core.Collections.Spans;
using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;
using Sollavo.Runtime.UniformIds.Implementation;

namespace Sollavo.Runtime.Presentation.Standard
{
    internal class SheetPresentation : NavigableChildBase<IFormPresentation, string, string>, ISheetPresentation, ISupportCellNotification
    {
        public System.Windows.Rect Position { get; set; }
        internal FormPresentation BackingForm => (FormPresentation) Parent;
        public string Name { get; set; }
        public IFormPresentation Form => Parent;
        public int Index { get; set; }
        public MatrixRange SheetLimit { get; set; }

        public Dimension Height { get; set; }
        public Dimension Width { get; set; }

        public TabOrder TabOrder { get; set; }
        public MatrixPos PrintTheseRows { get; set; }

        public IEnumerable<IPositionedCellPresentation> PositionedCells
        {
            get { return _positionedCells.AsReadOnly(); }
        }

        /// <summary>
        /// Union yields each distinct cell once, matrix cells before positioned cells.
        /// </summary>
        public IEnumerable<ICellPresentation> AllCells => _spreadsheetCells.Items.Union(PositionedCells.Cast<ICellPresentation>());

        public IEnumerable<IGraphic> Graphics
        {
            get { return _objects; }
        }

        public IEnumerable<RowColVisibilityBinding> RowColBindings
        {
            get { return _rowColVisibilityBindings; }
        }

        public IItemProvider<string, ISheetSection> ExpandableSections
        {
            get { return _expandableSections; }
        }

        /// <summary>
        /// The provider is given CreateExpandableSection as the factory that builds a SheetSection
        /// for an id.
        /// </summary>
        private readonly IItemProvider<string, ISheetSection> _expandableSections = new DictionaryItemProvider<string, ISheetSection>(CreateExpandableSection);

        public IEnumerable<MatrixRange> MergedRanges { get { return _mergedRanges; } }
        
        public void Merge(MatrixRange range)
        {
            // HashSet.Add returns false for a range already present, so merging the same range
            // twice does nothing.
            if (_mergedRanges.Add(range))
            {
                MergedCellHeadPresentation head = null;
                // IsNull yields an entry even for empty slots, with a null Item, so every position
                // in the range is rewritten. The first entry enumerated becomes the head's slot.
                foreach (var entry in _spreadsheetCells.ItemsInRangeWithPosition(range, MissingItemHandling.IsNull))
                {
                    if (head == null)
                    {
                        head = new MergedCellHeadPresentation(this, range);
                        // Existing content of that first slot is copied into the head; an empty
                        // slot leaves the head with its defaults.
                        if (entry.Item != null)
                        {
                            PresentationDuplicator.DuplicateCellPresentation(entry.Item, head);
                        }
                        _spreadsheetCells.SetItem(entry.Position, head);
                    }
                    else
                    {
                        // Each body cell keeps a reference to the head so it can reach the merged
                        // cell's content.
                        var body = new MergedCellBodyPresentation(this, entry.Position, head);
                        _spreadsheetCells.SetItem(entry.Position, body);
                    }
                }
            }
        }

        /// <summary>
        /// Undoes the merge whose range holds position: the head's content goes back to a plain
        /// cell at the head position and the body cells are dropped, to be created again on demand.
        /// A position in no merged range is ignored.
        /// </summary>
        public void Unmerge(MatrixPos position)
        {
            // FirstOrDefault gives the default range when no merged range contains the position;
            // Remove then returns false and the method exits.
            var range = _mergedRanges.FirstOrDefault(r => r.Contains(position));
            if (!_mergedRanges.Remove(range))
            {
                return;
            }
            // ToList takes a snapshot first, because SetItem changes the matrix while the loop
            // runs.
            foreach (var entry in _spreadsheetCells.ItemsInRangeWithPosition(range, MissingItemHandling.IsNull).ToList())
            {
                if (entry.Item is MergedCellHeadPresentation)
                {
                    // The new cell comes from CellFactory, so it receives Watched when its
                    // position lies in a watched range.
                    var cell = CellFactory(entry.Position);
                    PresentationDuplicator.DuplicateCellPresentation(entry.Item, cell);
                    _spreadsheetCells.SetItem(entry.Position, cell);
                }
                else
                {
                    _spreadsheetCells.SetItem(entry.Position, null);
                }
            }
        }

        /// <summary>
        /// Reports each positioned cell as it is created on this sheet.
        /// </summary>
        public IObservable<IPositionedCellPresentation> PositionedCellChanges()
        {
            // A Subject only forwards cells created after subscription; earlier cells have to be
            // read from PositionedCells.
            return _positionedCellChanges;
        }

        public void AddRowColVisibilityBinding(RowColVisibilityBinding binding)
        {
            // The Contains check keeps each binding in the list at most once; removing an absent
            // binding is a no-op.
            if (!_rowColVisibilityBindings.Contains(binding))
            {
                _rowColVisibilityBindings.Add(binding);
            }
        }

        public void RemoveRowColVisibilityBinding(RowColVisibilityBinding binding)
        {
            _rowColVisibilityBindings.Remove(binding);
        }

        public IMatrix<IMatrixCellPresentation> SpreadsheetCells
        {
            get { return _spreadsheetCells; }
        }

        public ITextGraphic CreateTextGraphic()
        {
            // One counter serves every graphic kind, starting at 1 and rising with each creation,
            // so no two graphics on a sheet share an id.
            var text = new TextPresentation(_nextGraphicId++);
            _objects.Add(text);
            return text;
        }

        public ILineGraphic CreateLineGraphic()
        {
            var line = new LinePresentation(_nextGraphicId++);
            _objects.Add(line);
            return line;
        }

        public IImageGraphic CreateImageGraphic()
        {
            var img = new ImagePresentation(_nextGraphicId++);
            _objects.Add(img);
            return img;
        }

        public IBarcodeGraphic CreateBarcodeGraphic()
        {
            var barcode = new BarcodeGraphicPresentation(_nextGraphicId++);
            _objects.Add(barcode);
            return barcode;
        }

        public IPositionedCellPresentation CreatePositionedCell()
        {
            var cell = new PositionedCellPresentation(this);
            _positionedCells.Add(cell);
            // The cell is added to the list before OnNext, so a subscriber reading PositionedCells
            // during notification already sees it.
            _positionedCellChanges.OnNext(cell);
            return cell;
        }

        public IObservable<IMatrixCellPresentation> MatrixCellChanges(IEnumerable<MatrixRange> toWatch)
        {
            // The watcher is created on the first request only; its callbacks are the sheet's own
            // WatchRangeAdded and WatchRangeRemoved.
            if (_matrixCellValueWatcher == null)
            {
                _matrixCellValueWatcher = new MatrixCellPresentationWatcher(WatchRangeAdded, WatchRangeRemoved);
            }
            return _matrixCellValueWatcher.GetMatrixCellPresentationObservable(toWatch);
        }

        public IEnumerable<int> RowPageBreaks { get; set; }
        public IEnumerable<int> ColPageBreaks { get; set; }
        public IEnumerable<System.Tuple<MatrixRange, ICellBorder>> TopBorders
        {
            // Each of the border and center-across getters below yields an empty sequence on every
            // read.
            get { yield break; }
        }

        public IEnumerable<System.Tuple<MatrixRange, ICellBorder>> LeftBorders
        {
            get { yield break; }
        }

        public IEnumerable<System.Tuple<MatrixRange, ICellBorder>> BottomBorders
        {
            get { yield break; }
        }

        public IEnumerable<System.Tuple<MatrixRange, ICellBorder>> RightBorders
        {
            get { yield break; }
        }

        public IEnumerable<MatrixRange> CenterAcrossRanges
        {
            get { yield break; }
        }

        public IItemProvider<string, ISheetPrintArea> PrintAreas
        {
            get { return _sheetPrintArea; }
        }

        public IFormatSpans<RowFormat> RowFormats
        {
            get { return _rowFormats; }
        }

        public IFormatSpans<ColFormat> ColFormats
        {
            get { return _colFormats; }
        }

        public override string Id
        {
            // The uniform id is the sheet name, so it follows any later rename.
            get { return Name; }
        }

        public override IHasUniformId GetChild(IUniformIdSegment segment)
        {
            // Cells are not exposed as Uniform Ids, since they are of limited
            // of use to non-graphics code, and will eat up memory.
            return null;
        }

        public void NotifyCellChanged(ICellPresentation cellPresentation)
        {
            // Only matrix cells are routed to watchers; positioned cells are ignored here.
            if (cellPresentation is IMatrixCellPresentation)
            {
                NotifyMatrixCellChanged((IMatrixCellPresentation) cellPresentation);
            }
        }

        internal SheetPresentation(FormPresentation form, int index = 1) : base(form)
        {
            // The matrix is sized to the spreadsheet constants, fills missing slots through
            // CellFactory, and is given CellNotNull, which counts any non-null slot as present.
            _spreadsheetCells = new MatrixWithSetItem<IMatrixCellPresentation>(SpreadsheetConstants.ExcelSpreadsheetHeight, SpreadsheetConstants.ExcelSpreadsheetWidth, CellFactory, CellNotNull);
            Index = index;
            _rowFormats = new RowFormats();
            _colFormats = new ColumnFormats();
            this.InitializeDefaults();
        }

        private void NotifyMatrixCellChanged(IMatrixCellPresentation cellPresentation)
        {
            // Data returns the observables watching this position, or null when none do.
            var entries = _matrixCellValueWatcher.Data(cellPresentation.CellPosition);
            if (entries == null) return;
            // The snapshot lets an observable's handler change the watcher's entries without
            // breaking this loop.
            foreach (MatrixCellPresentationObservable obs in entries.ToList())
            {
                obs.NotifyCellChanged(cellPresentation);
            }
        }


        private void WatchRangeRemoved(MatrixRange range)
        {
            foreach (var matrixCell in SpreadsheetCells.ItemsInRange(range)) { matrixCell.Watched = false; }
        }

        private void WatchRangeAdded(MatrixRange range)
        {
            foreach (var matrixCell in SpreadsheetCells.ItemsInRange(range)) { matrixCell.Watched = true; }
        }

        protected override UniformIdAxis GetUniformIdAxis()
        {
            return FormsetUniformIdAxis.Sheet;
        }

        private IMatrixCellPresentation CellFactory(MatrixPos pos)
	    {
	        var instance = new MatrixCellPresentation(this, pos);
	        // Cells created after WatchRangeAdded ran were never flagged by it, so the factory
	        // checks the watcher itself.
	        if (_matrixCellValueWatcher != null && _matrixCellValueWatcher.Contains(pos))
	        {
	            instance.Watched = true;
	        }
	        return instance;
	    }

	    private static bool CellNotNull(IMatrixCellPresentation cell)
	    {
	        return cell != null;
	    }

	    /// <summary>
	    /// Used by the print area provider to build a SheetPrintArea for a requested id.
	    /// </summary>
	    private static SheetPrintArea CreateSheetPrintDefinition(string id)
        {
            return new SheetPrintArea(id);
        }

        private static SheetSection CreateExpandableSection(string id)
        {
            return new SheetSection(id);
        }

        private readonly HashSet<MatrixRange> _mergedRanges = new HashSet<MatrixRange>();
        private readonly MatrixWithSetItem<IMatrixCellPresentation> _spreadsheetCells;
        private readonly List<IGraphic> _objects = new List<IGraphic>();
        private readonly List<IPositionedCellPresentation> _positionedCells = new List<IPositionedCellPresentation>();
        private readonly Subject<IPositionedCellPresentation> _positionedCellChanges = new Subject<IPositionedCellPresentation>();
        private readonly List<RowColVisibilityBinding> _rowColVisibilityBindings = new List<RowColVisibilityBinding>();
        private IItemProvider<string,ISheetPrintArea> _sheetPrintArea = new DictionaryItemProvider<string, ISheetPrintArea>(CreateSheetPrintDefinition);


        /// <summary>
        /// Manages Observables that can be subscribed to by views of the sheet data
        /// so they can guarantee being up-to-date. Only used when there are user views.
        /// Not used for engine-only forms (like in the engine callback for ffeEvent when what).
        /// </summary>
        private MatrixCellPresentationWatcher _matrixCellValueWatcher;

        private readonly RowFormats _rowFormats;
        private readonly ColumnFormats _colFormats;
        /// <summary>
        /// Starts at 1 and is shared by all four graphic factories.
        /// </summary>
        private int _nextGraphicId = 1;
    }
}
