/*
 * Keeps a sheet's view model in step with its layout and with the calculation model. The
 * constructor builds a SheetLayout and a row/column visibility resolver, then subscribes to cell
 * value changes, to recalculation completion and to the resolver's redraw requests. Cell changes
 * are only queued at first; when a recalculation completes, the queue is drained into per-cell
 * re-renders, followed by a full redraw if a row/column action asked for one. Refresh rebuilds
 * every view-model element from the visible cells, graphics and borders, and resets which bound
 * cells are observed. LockRedraw and LockRefresh suppress this work, and Dispose releases the
 * subscriptions, disposable graphics and the layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Sollavo.Core.Data;
using Sollavo.Core.Diagnostics;
using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Presentation.Layout.Text;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
    public class SheetViewModelController : ILayedOutCellResolver, IDisposable
    {
        private static readonly ILog Log = LogFactory.Create(LogTypes.Display);

        private readonly ISheetViewModelTarget _viewModel;

        private readonly ICalcModelAdaptor _calcModelAdaptor;
        private readonly ISheetPresentation _sheetPresentation;
        private readonly TextLayoutEngine _textLayoutEngine;
        private readonly ICellObservable<ICell> _cellObservable;
        private readonly ISheetSectionCursorProvider _sheetSectionCursorProvider;
        private readonly IRowColVisibilityResolver _rowColVisibilityResolver;
        private IDisposable _matrixCellPresentationSubscription;
        private readonly IDisposable _cellObservableSubscription;
        private readonly IDisposable _recalculatedSubscription;
        private readonly IDisposable _rowColActionRedrawSubscription;
        private readonly SheetLayout _sheetLayout;

        private bool _disposed;

        /// <summary>
        /// Set by a resolver redraw request and read, then cleared, at the next recalculation
        /// completion.
        /// </summary>
        private bool _refreshRequired;

        private bool _lockRedraw;
        /// <summary>
        /// Guards against re-entering Refresh while one is in progress.
        /// </summary>
        private bool _refreshing;

        /// <summary>
        /// FIFO of pending cell changes, filled by both CellValueUpdated overloads and drained only
        /// by ProcessQueuedCellUpdates.
        /// </summary>
        private readonly Queue<Tuple<ICell, RuntimeValue>> _cellUpdateQueue = new Queue<Tuple<ICell, RuntimeValue>>();

        public SheetViewModelController(ISheetViewModelTarget viewModel,
            ITextMetricCalculator textMetricCalculator, ICalcModelAdaptor calcModelAdaptor,
            ISheetPresentation sheetPresentation,
            IViewportMapping viewportMapping, IValueFormattingServices formattingServices,
            ISheetSectionCursorProvider sheetSectionCursorProvider,
            IContextAwareFormulaEvaluator formulaEvaluator)
        {
            _viewModel = viewModel;
            _calcModelAdaptor = calcModelAdaptor;
            _sheetPresentation = sheetPresentation;
            _textLayoutEngine = new TextLayoutEngine(textMetricCalculator);
            _sheetSectionCursorProvider = sheetSectionCursorProvider;

            // The resolver receives this controller before _sheetLayout is assigned, so a lookup
            // made through ILayedOutCellResolver at this point must cope with a null layout.
            _rowColVisibilityResolver = new RowColVisibilityResolver(sheetPresentation, calcModelAdaptor, this);
            _rowColActionRedrawSubscription = _rowColVisibilityResolver.RedrawRequired.Subscribe(RowColActionRequiresRedraw);

            // Built after the resolver because the layout takes the resolver as a dependency.
            _sheetLayout = new SheetLayout(sheetPresentation, calcModelAdaptor, formattingServices, _sheetSectionCursorProvider, _rowColVisibilityResolver, formulaEvaluator);

            _sheetLayout.SetViewportMapping(viewportMapping);
            // OnViewLayoutChanged reacts only when the model viewport changed, rebuilding the
            // whole view.
            _sheetLayout.ViewLayoutChanged += OnViewLayoutChanged;

            _cellObservable = calcModelAdaptor.CreateCellObservable();
            _cellObservableSubscription = _cellObservable.Subscribe(CellValueUpdated);
            _recalculatedSubscription = _calcModelAdaptor.Recalculated.Subscribe(RedrawOnCalculationComplete);

            // Starts unlocked so the first Refresh call can run.
            LockRefresh = false;
        }

        /// <summary>
        /// Disposes any earlier subscription first, so repeated calls leave exactly one handler
        /// attached; each presentation change then reaches MatrixCellPresentationUpdated.
        /// </summary>
        public void MarkCellsWatched()
        {
            if (_matrixCellPresentationSubscription != null)
            {
                _matrixCellPresentationSubscription.Dispose();
            }

            _matrixCellPresentationSubscription = _sheetLayout.MatrixCellPresentationChanges.Subscribe(MatrixCellPresentationUpdated);  
        }

        /// <summary>
        /// With no active subscription this only clears the field.
        /// </summary>
        public void MarkCellsUnwatched()
        {
            if (_matrixCellPresentationSubscription != null)
            {
                _matrixCellPresentationSubscription.Dispose();
            }
            _matrixCellPresentationSubscription = null;
        }

        /// <summary>
        /// Does nothing unless the layout reports a changed dynamic graphic; then every visible
        /// dynamic graphic is re-created with updating set to true, not just the changed ones.
        /// </summary>
        public void RefreshDynamicGraphics()
        {
            if (_sheetLayout.ContainsChangedDynamicGraphics())
                _sheetLayout.VisibleDynamicGraphics.ForEach(vdg => CreateGraphicElement(vdg, true));
        }

        /// <summary>
        /// Mirrored into the layout's LockView. While true, queued cell updates stay in the queue
        /// and full redraws are skipped.
        /// </summary>
        public bool LockRedraw
        {
            get => _lockRedraw;
            set
            {
                _lockRedraw = value;
                _sheetLayout.LockView = value;
            }
        }

        /// <summary>
        /// Only records the request; the redraw itself waits for the next recalculation completion.
        /// </summary>
        private void RowColActionRequiresRedraw(UnusedType type)
        {
            _refreshRequired = true;
        }

        /// <summary>
        /// Queued per-cell updates are applied before the optional full redraw. The flag is cleared
        /// after this call whether or not DoFullRedraw actually drew.
        /// </summary>
        private void RedrawOnCalculationComplete(UnusedType type)
        {
            Log.Trace("Calculation Complete");

            ProcessQueuedCellUpdates();
            DoFullRedraw(_refreshRequired);
            _refreshRequired = false;
        }

        /// <summary>
        /// Rebuilds the layout and notifies the view model only when forced and not locked.
        /// </summary>
        private void DoFullRedraw(bool force)
        {
            if (!force || LockRedraw) return;

            Log.Trace("DoFullRedraw - forced");
            _sheetLayout.OnViewChanged(true);
            _viewModel.ViewChanged();
        }

        /// <summary>
        /// Only enqueues; nothing is drawn until RedrawOnCalculationComplete drains the queue.
        /// </summary>
        public void CellValueUpdated(ICell cell, RuntimeValue value)
        {
            _cellUpdateQueue.Enqueue(Tuple.Create(cell, value));
        }

        public void CellValueUpdated(ICell cell)
        {
            _cellUpdateQueue.Enqueue(Tuple.Create(cell, (RuntimeValue)null));
        }

        /// <summary>
        /// When LockRedraw is true the queue is left intact and handled at a later recalculation.
        /// UpdateCellLayout runs once per batch, then each dequeued cell is mapped by its uniform
        /// id to every laid-out cell bound to it, and all of them are re-rendered; three queued
        /// updates for the same cell re-render its laid-out cells three times.
        /// </summary>
        private void ProcessQueuedCellUpdates()
        {
            if (LockRedraw) return;

            if (_cellUpdateQueue.Count > 0)
            {
                _sheetLayout.UpdateCellLayout(MatrixRange.InvalidRange);
                while (_cellUpdateQueue.Count > 0)
                {
                    var tuple = _cellUpdateQueue.Dequeue();
                    var cell = tuple.Item1;
                    UpdateLayedOutCells(_sheetLayout.FindCellsByBoundId(cell.UniformId));
                }
            }
        }

        public ViewPosId GetViewPosIdFromPresentationPos(MatrixPos presentationModelPos, int recordNum = 0)
        {
            return _sheetLayout.GetViewPosIdFromPresentationPos(presentationModelPos, recordNum);
        }

        public IMatrixCellPresentation GetMatrixCellPresentationFromPresentationModelPos(MatrixPos presentationModelPos)
        {
            return _sheetLayout.GetMatrixCellPresentationFromPresentationModelPos(presentationModelPos);
        }

        public IMatrixCellPresentation GetMatrixCellPresentationFromViewPos(MatrixPos viewPos)
        {
            return _sheetLayout.GetMatrixCellPresentationFromViewPos(viewPos);
        }

        /// <summary>
        /// Clears the cached BlockWithMetrics of every visible cell that uses this presentation so
        /// it is measured again, resets the layout and runs a full Refresh. ViewChanged is raised
        /// even when Refresh returns early because it is locked or inactive.
        /// </summary>
        public void MatrixCellPresentationUpdated(IMatrixCellPresentation cellPresentation)
        {  
            var lays = _sheetLayout.VisibleCells.Where(c => c.CellPresentation == cellPresentation);
            foreach (var lay in lays)
            {
                lay.BlockWithMetrics = null;
            }
            _sheetLayout.ResetLayout();
            Refresh();
            _viewModel.ViewChanged();
        }

        /// <summary>
        /// Refreshes the formatted text, then picks the kind of element to create or update from
        /// the presentation's type hint. Button, graphic and barcode cells update their element and
        /// return; only the default branch invalidates the cell's screen region.
        /// </summary>
        private void UpdateLayedOutCell(LayedOutCell layedOutCell)
        {
            layedOutCell.UpdateFormattedText();

            var hint = layedOutCell.CellPresentation.PresentationTypeHint;

            if (hint == CellPresentationType.Graphic)
            {
                // some override queries rendered as graphic, but are not actually apprDefined,  switch back to standard if necessary
                if (layedOutCell.BoundCell != null && !layedOutCell.BoundCell.Value.IsAppDefinedValue)
                    hint = CellPresentationType.Standard;
            }

            switch (hint)
            {
                case CellPresentationType.Button:
                    {
                        var element = _viewModel.CreateButtonCellElement(layedOutCell, false);
                        element.UpdateLayedOutCell(layedOutCell);
                        return;
                    }

                case CellPresentationType.Graphic:
                    {
                        var element = _viewModel.CreateCellGraphicElement(layedOutCell, false);
                        element.UpdateLayedOutCell(layedOutCell);
                        return;
                    }

                case CellPresentationType.Barcode:
                    {
                        var element = _viewModel.CreateBarcodeElement(layedOutCell, false);
                        element.UpdateLayedOutCell(layedOutCell);
                        return;
                    }

                default:
                    // Simple static text goes through a text block element, and only when there is
                    // formatted text; any other cell gets a general cell element created with
                    // true.
                    if (IsSimpleStaticText(layedOutCell.CellPresentation))
                    {
                        if (layedOutCell.FormattedText != null)
                        {
                            var tbe = _viewModel.CreateTextBlockElement(layedOutCell, false);
                            UpdateTextBlock(tbe, layedOutCell);
                            _viewModel.InvalidateRegion(layedOutCell.ScreenLocation);
                        }
                    }
                    else
                    {
                        var element = _viewModel.CreateCellElement(layedOutCell, true);
                        element.UpdateLayedOutCell(layedOutCell);

                        _viewModel.InvalidateRegion(layedOutCell.ScreenLocation);
                    }
                    break;
            }
        }

        private void UpdateLayedOutCells(IEnumerable<LayedOutCell> cells)
        {
            foreach (var cell in cells)
                UpdateLayedOutCell(cell);
        }

        private void OnViewLayoutChanged(object sender, ViewLayoutChangedArgs e)
        {
            // Other layout changes are ignored here; a model viewport change forces a refresh even
            // when the view model is inactive.
            if (e.ModelViewportChanged)
            {
                Refresh(true);
                _viewModel.ViewChanged();
            }
        }

        public MatrixRange GetMergedRange(MatrixPos pos, out bool isMerged)
        {
            return _sheetLayout.GetMergedRange(pos, out isMerged);
        }

        public ISheetPresentation SheetPresentation => _sheetLayout.Sheet;

        public IMatrixViewLayout ViewControl => _sheetLayout;
        public ISheetLayout SheetLayout => _sheetLayout;

        public IViewportMapping ViewportMapping => _sheetLayout.ViewportMapping;
        public bool ShowHiddenRowsAndColumns
        {
            get { return _sheetLayout.ShowHiddenRowsAndColumns; }
            set { _sheetLayout.ShowHiddenRowsAndColumns = value; }
        }

        public IRowColVisibilityResolver RowColVisibilityResolver => _rowColVisibilityResolver;

        /// <summary>
        /// Uses the layout's current viewport mapping, so results change when the mapping changes.
        /// </summary>
        public LayedOutTextBlock LayoutTextBlock(ILayedOutText text, bool useTextBaseline)
        {
            var viewportMapping = _sheetLayout.ViewportMapping;
            return _textLayoutEngine.LayoutTextBlock(viewportMapping, useTextBaseline, text);
        }

        /// <summary>
        /// Update a TextBlock element to fit the metrics for a layedOutText
        /// </summary>
        private void UpdateTextBlock(TextBlockElement textBlock, ILayedOutText text)
        {
            // Center-across-cells text clips to AltTextRect; every other alignment clips to
            // TextRect.
            textBlock.TextClipRect = text.HorizontalAlignment == HorizontalAlignment.CenterAcrossCells
                ? text.AltTextRect.ToRect()
                : text.TextRect.ToRect();

            var viewportMapping = _sheetLayout.ViewportMapping;
            // The layout is produced in model units and converted to device units through the same
            // mapping for both the clipping rectangle and each chunk position.
            var metrics = _textLayoutEngine.LayoutTextBlock(viewportMapping, false, text);

            var dc = viewportMapping.ToDevice(metrics.ClippingRect);

            textBlock.Left = dc.Left;
            textBlock.Top = dc.Top;
            textBlock.Width = dc.Width;
            textBlock.Height = dc.Height;
            textBlock.Used = true;
            textBlock.OcrAligned = text.OcrAlignment;
            textBlock.VAlign = text.VerticalAlignment;

            // Line and chunk elements are reused by index. After filling, the trim calls receive
            // the count just written, so if a block had three lines before and two now, TrimLines
            // is passed 2 and the stale third line goes.
            var lineIndex = 0;
            foreach (var line in metrics.Lines)
            {
                var lineElement = textBlock.GetLine(lineIndex++);

                // must not use Linq
                var chunkIndex = 0;
                foreach (var chunk in line.Chunks)
                {
                    var chunkElement = lineElement.GetChunk(chunkIndex++);
                    chunkElement.Text = chunk.Text;
                    var drawPos = viewportMapping.ToDevice(chunk.DrawPos);
                    chunkElement.TextX = drawPos.X;
                    chunkElement.TextY = drawPos.Y;
                    chunkElement.Format = chunk.Format;
                }
                lineElement.TrimChunks(chunkIndex);
            }
            textBlock.TrimLines(lineIndex);
        }

        /// <summary>
        /// True only for a cell with no bound cell, with formatted text and with no fill pattern.
        /// </summary>
        private static bool IsSimpleStaticText(ICellPresentation presentation)
        {
            return presentation.BoundCellId == null && presentation.GetFormattedText(false) != null &&
                   presentation.CellFormat.PatternStyle == CellPatternStyle.None;
        }

        /// <summary>
        /// When true, Refresh returns at once, including forced refreshes.
        /// </summary>
        public bool LockRefresh { get; set; }

        /// <summary>
        /// Returns early while refreshing, locked or disposed. An inactive view model is only asked
        /// to refresh itself, and only when forced. Otherwise the view model is reset and rebuilt
        /// in this order: visible range, cells, graphics, borders, then AfterRefresh.
        /// </summary>
        public void Refresh(bool forceRefresh = false)
        {
            if (_refreshing || LockRefresh || _disposed) return;

            if (!_viewModel.IsActive)
            {
                if(forceRefresh) _viewModel.Refresh(true);
                return;
            }

            _refreshing = true;
            Log.Trace("Refresh:{0}", _sheetPresentation.Name);

            _viewModel.Reset();
            _viewModel.UpdateVisibleRange(_sheetLayout.VisiblePositionedRows(), _sheetLayout.VisiblePositionedCols());

            // The watch list is rebuilt from scratch on each refresh, so cells no longer among the
            // non-trivial visible cells stop being observed.
            _cellObservable.StopWatchingAll();
            var watchList = new List<IUniformId>();

            foreach (var cell in _sheetLayout.NonTrivialVisibleCells)
            {
                if (cell.ResolvedBindingId != null)
                    watchList.Add(cell.ResolvedBindingId);
                UpdateLayedOutCell(cell);
            }

            _cellObservable.StartWatching(watchList);

            _sheetLayout.VisibleGraphics.ForEach(CreateGraphicElement);

            _sheetLayout.VisibleBorders(false).ForEach(b => _viewModel.CreateBorderElement(b, false));
            _viewModel.AfterRefresh();
            _refreshing = false;
        }

        public void CreateGraphicElement(LayedOutGraphic graphic)
        {
            CreateGraphicElement(graphic, false);
        }

        /// <summary>
        /// Text graphics additionally get their text block laid out; line and image graphics need
        /// only the element. Any other graphic type throws ArgumentOutOfRangeException after the
        /// element has already been created.
        /// </summary>
        public void CreateGraphicElement(LayedOutGraphic graphic, bool updating)
        {
            var element = _viewModel.CreateGraphicElement(graphic, updating);
            switch (graphic.Graphic.GraphicType)
            {
                case GraphicType.Text:
                    UpdateTextBlock(element as TextBlockElement, graphic as ILayedOutText);
                    break;
                case GraphicType.Line:
                case GraphicType.Image:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// The finalizer path only marks the object disposed; subscriptions and the layout are
        /// released only through Dispose.
        /// </summary>
        ~SheetViewModelController()
        {
            Dispose(false);
        }
        
        IEnumerable<LayedOutCell> ILayedOutCellResolver.FindCellsByBoundId(IUniformId id)
        {
            // Returns an empty sequence when the resolver calls back before the layout exists.
            return _sheetLayout?.FindCellsByBoundId(id) ?? Enumerable.Empty<LayedOutCell>();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs once; later calls return immediately. Disposable graphics are released before the
        /// layout that holds them.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_disposed) return;
            if (disposing)
            {
                if (_matrixCellPresentationSubscription != null)
                {
                    _matrixCellPresentationSubscription.Dispose();
                }
                _sheetLayout.AllGraphics.OfType<IDisposable>().ForEach(d => d.Dispose());
                _sheetLayout.Dispose();
                _cellObservableSubscription.Dispose();
                _rowColActionRedrawSubscription.Dispose();
                _rowColVisibilityResolver.Dispose();
                _recalculatedSubscription.Dispose();
            }
            _disposed = true;
        }

        public IEnumerable<IUniformId> GetPresentationLocationsForElement(INavigableByUniformId viewContext, IUniformId element)
        {
            return _sheetLayout.GetPresentationLocationsForElement(viewContext, element);
        }

        public bool IsRangeVisible(MatrixRange range)
        {
            return _sheetLayout.IsRangeVisible(range);
        }

        /// <summary>
        /// Always reports true after asking the layout to make the range visible.
        /// </summary>
        public bool ScrollIntoView(MatrixRange range)
        {
            _sheetLayout.MakeRangeVisible(range);
            return true;
        }

        public MatrixPos ToViewMatrixPos(ViewPosId sheetElement)
        {
            return _sheetLayout.ToViewMatrixPos(sheetElement);
        }

        public IPositionedCellPresentation ToPositionedPos(ViewPosId sheetElement)
        {
            return _sheetLayout.ToPositionedPos(sheetElement);
        }

        public ViewPosId GetNextViewPosId(NextViewLocationFlags flags, ViewPosId priorLocation)
        {
            return _sheetLayout.GetNextViewPosId(flags, priorLocation);
        }

        public void HandleRowColVisibility(IUniformId uniformId, MatrixAxis matrixAxis, BindingAction action)
        {
            _rowColVisibilityResolver.HandleRowColVisibility(uniformId, matrixAxis, action);
        }

        public bool GetRowColVisibility(MatrixAxis axis, int rowColNum)
        {
            return _rowColVisibilityResolver.GetIsVisible(axis, rowColNum);
        }

        /// <summary>
        /// Each watermark's model and screen rectangles are computed from its display range,
        /// written into the watermark object passed in, and the element is then created with true.
        /// </summary>
        public void LayoutWatermarks(IEnumerable<LayedOutTextWatermark> watermarks)
        {
            watermarks.ForEach(wdi => _viewModel.CreateWatermarkElement(LayoutWatermark(wdi), true));
        }

        private LayedOutTextWatermark LayoutWatermark(LayedOutTextWatermark wdi)
        {
            wdi.ModelRect = _sheetLayout.MatrixRangeToModelDimensions(wdi.DisplayRange);
            wdi.ScreenRect = _sheetLayout.MatrixRangeToScreenLocation(wdi.DisplayRange);
            return wdi;
        }

        public void SendDebugCommand(string cmd, ViewPosId activeViewPosition, ICell selectedActiveModelCell)
        {
            _calcModelAdaptor.SendDebugCommand(cmd, activeViewPosition, selectedActiveModelCell);
        }
    }
}
