using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Sollavo.Core.Layout;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.UI.ViewModel.Sheet;

namespace Sollavo.Runtime.Controls.Design.Canvases
{
    public partial class QuadrantClientAppSheetCanvas
    {
        #region DependencyProperty Endeavors

        /// <summary>
        /// Both offsets use AffectsRender, so setting either one schedules a re-render of the
        /// control.
        /// </summary>
        public static readonly DependencyProperty HorizontalOffsetProperty =
            DependencyProperty.Register("HorizontalOffset", typeof(double),typeof(QuadrantClientAppSheetCanvas), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty VerticalOffsetProperty =
            DependencyProperty.Register("VerticalOffset", typeof(double), typeof(QuadrantClientAppSheetCanvas), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion


        #region Fields

        /// <summary>
        /// Set while this control pushes an offset into the canvases or the scroll bar models, so
        /// the scroll-bar change and ScrollChanged events it raises are not echoed back.
        /// </summary>
        private bool _scrolling;
        /// <summary>
        /// Set for the duration of ScrollSelectionIntoView so scroll bar property changes made
        /// there do not re-run the scroll bar handlers below.
        /// </summary>
        private bool _scrollingIntoView;
        private const double DefaultSmallChange = 1;

        #endregion
        

        #region Initialization

        public QuadrantClientAppSheetCanvas()
        {
            InitializeComponent();

            //Forced model updated necessity when sheet model is changed
            DataContextChanged += OnDataContextChanged;

            // A one-unit request from a scroll bar is widened to this many pixels by
            // SetHorizontalOffset and SetVerticalOffset.
            HorizontalSmallChange = VerticalSmallChange = 96;
        }

        #endregion


        #region Public Properties

        public bool LockRender { get; set; }

        public double HorizontalOffset
        {
            get { return (double)GetValue(HorizontalOffsetProperty); }
            set { SetValue(HorizontalOffsetProperty, value); }
        }

        public double VerticalOffset
        {
            get { return (double)GetValue(VerticalOffsetProperty); }
            set { SetValue(VerticalOffsetProperty, value); }
        }
        #endregion


        #region Properties

        /// <summary>
        /// Callback for when the data context for this click is updated.  We will
        /// use this to register the property changed handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var oldVm = e.OldValue as INotifyPropertyChanged;

            if (oldVm != null)
            {
                //  Removes the event handler
                oldVm.PropertyChanged -= OnModelPropertyChanged;
            }

            var newVm = e.NewValue as INotifyPropertyChanged;

            if (newVm != null)
            {
                //  Attaches the event handler
                newVm.PropertyChanged += OnModelPropertyChanged;
            }

            UpdateModel();
        }

        /// <summary>
        /// Gets the view model for this sheet
        /// </summary>
        /// <value>The model.</value>
        public SheetViewModel Model => this.DataContext as SheetViewModel;

        #endregion


        #region Methods

        #region Model Updated Actions

        /// <summary>
        /// Callback for when the properties on our view model for this canvas
        /// change.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            //  Collapsed sections and Zoom update do not required view model updated
            if (!LockRender && (e.PropertyName == "ExpandedSectionRanges" || e.PropertyName == "Zoomed"))
            {
                // LockRender is true while UpdateModel runs, so a freeze-pane refresh that raises
                // these properties does not call UpdateModel again.
                UpdateModel();
            }
            else if ((e.PropertyName == "VerticalScrollBar") && !_scrollingIntoView)
            {
                // we bind the canvases to the scroll bars.
                //

                if ((Model != null) && !_scrolling)
                {
                    HideAce();

                    _scrolling = true;

                    // Passing true widens a change of one unit or less to the small change step.
                    SetVerticalOffset(Model.VerticalScrollBar.Value, true);
                    
                    _scrolling = false;
                }
            }
            else if ((e.PropertyName == "HorizontalScrollBar") && !_scrollingIntoView)
            {
                // we bind the canvases to the scroll bars.
                //

                if ((Model != null) && !_scrolling)
                {
                    HideAce();

                    _scrolling = true;

                    SetHorizontalOffset(Model.HorizontalScrollBar.Value, true);
                    
                    _scrolling = false;
                }
            }

            //  Scroll moved cell to new location in Sheet view mode
            else if (e.PropertyName == "ActiveViewPosition" && Visibility == Visibility.Visible && Model != null)
            {
                // The position is only applied while the control is visible, because the viewport
                // sizes used below are only meaningful then.
                ScrollSelectionIntoView();
            }
        }

        /// <summary>
        /// This method hides the ACE while scrolling to avoid
        /// multiple buffering.
        /// </summary>
        private void HideAce()
        {
            var logicalView = Model;

            if (logicalView == null)
            {
                return;
            }

            var selectionModel = logicalView.Selection.ActiveRange as SelectedRangeViewModel;

            if (selectionModel == null)
            {
                return;
            }

            var currentPosition = selectionModel.Position;

            // The selection keeps its size but is moved far off screen; a later scroll-into-view
            // computes its position again from Position.
            selectionModel.Position = new RectInt(-2000, -2000, currentPosition.Width, currentPosition.Height);
        }

        /// <summary>
        /// Updates the model for changes to the set of available columns.
        /// </summary>
        private void UpdateModel()
        {
            // Without freeze panes there is nothing to refresh, and a null or non-sheet data
            // context also ends here.
            if (!(Model is SheetViewModel svm) || !svm.HasFreezePanes)
            {
                return;
            }

            // LockRender stays set during the refresh so property changes raised by it are ignored
            // by OnModelPropertyChanged.
            LockRender = true;
            svm.RefreshFreezePanes();
            LockRender = false;
        }


        /// <summary>
        /// Scroll moved cells in to view
        /// when cell characteristic will be change (box 9)
        /// </summary>
        public void ScrollSelectionIntoView()
        {
            try
            {
                if (Model == null || Model.Selection == null)
                {
                    return;
                }

                // Cleared in the finally block, so early returns and exceptions also release the
                // flag.
                _scrollingIntoView = true;

                if (!(Model.Selection.ActiveRange is SelectedRangeViewModel rangeViewModel))
                {
                    return;
                }

                var activeRange = rangeViewModel.Range;
                var rectDimension = Model.SheetLayout.MatrixRangeToModelDimensions(activeRange);

                // Left and top are scaled by 1.01 so a cell that starts exactly on a pane edge
                // falls just past it and is tested against the next pane.
                Rect cellViewModelSheetRect = new Rect(
                    Model.SheetLayout.HorizontalScale.PixelsAtDpiToPixels(rectDimension.Left.WpfUnits, Dimension.WpfPointsPerInch) * 1.01,
                    Model.SheetLayout.VerticalScale.PixelsAtDpiToPixels(rectDimension.Top.WpfUnits, Dimension.WpfPointsPerInch) * 1.01,
                    Model.SheetLayout.HorizontalScale.PixelsAtDpiToPixels(rectDimension.Width.WpfUnits,Dimension.WpfPointsPerInch),
                    Model.SheetLayout.VerticalScale.PixelsAtDpiToPixels(rectDimension.Height.WpfUnits, Dimension.WpfPointsPerInch));

                // Panes are tried in order: frozen corner, frozen rows, frozen columns, then the
                // scrolling pane; the first match decides how to scroll.
                var canvas = Canvas1;
                //Determine where the cell exists currently.
                var corner1Rect = new Rect(0, 0, Model.Column1Width.Value, Model.Row1Height.Value);

                //Current cell is fully visible in 
                if (corner1Rect.Contains(cellViewModelSheetRect))
                {
                    // A cell entirely in the frozen corner never scrolls, so no offset changes.
                    return;
                }

                canvas = Canvas2;

                var corner2Rect = new Rect(canvas.ContentHorizontalOffset, 0,
                    (canvas.ViewportWidth + Model.Column1Width.Value), Model.Row1Height.Value);

                if (corner2Rect.IntersectsWith(cellViewModelSheetRect))
                {
                    // In the frozen rows pane only the horizontal offset is adjusted.
                    ScrollSelectionLeftOrUp(rangeViewModel, canvas, cellViewModelSheetRect, true, false);
                    return;
                }

                canvas = Canvas3;

                var corner3Rect = new Rect(0, canvas.ContentVerticalOffset, Model.Column1Width.Value,
                    (canvas.ViewportHeight + Model.Row1Height.Value));

                if (corner3Rect.IntersectsWith(cellViewModelSheetRect))
                {
                    // In the frozen columns pane only the vertical offset is adjusted.
                    ScrollSelectionLeftOrUp(rangeViewModel, canvas, cellViewModelSheetRect, false);
                    return;
                }

                canvas = Canvas4;

                var corner4Rect = new Rect(canvas.ContentHorizontalOffset, canvas.ContentVerticalOffset,
                    (canvas.ViewportWidth + Model.Column1Width.Value), (canvas.ViewportHeight + Model.Row1Height.Value));

                if (corner4Rect.Contains(cellViewModelSheetRect))
                {
                    ScrollSelectionLeftOrUp(rangeViewModel, canvas, cellViewModelSheetRect);
                    return;
                }

                // The cell lies beyond the visible scrolling area, so the offsets move forward by
                // the overhang.
                ScrollSelectionRightOrDown(rangeViewModel, corner4Rect, cellViewModelSheetRect, canvas);
            }
            finally
            {
                _scrollingIntoView = false;
            }
        }

        /// <summary>
        /// Scrolls the cell right or down to make it visible.
        /// </summary>
        /// <param name="rangeViewModel">Selected Range model</param>
        /// <param name="canvasRect">The canvas rect the selection is currently in.</param>
        /// <param name="rect">The proposed rect.</param>
        /// <param name="csv">.</param>
        private void ScrollSelectionRightOrDown(SelectedRangeViewModel rangeViewModel, Rect canvasRect, Rect rect, ScrollViewer csv)
        {
            //Determine the new vertical offset and the new horizontal offset
            var hOffset = rect.Right > canvasRect.Right
                ? csv.HorizontalOffset + (rect.Right - canvasRect.Right)
                : csv.HorizontalOffset;

            // The vertical offset only moves when there is room to scroll and the cell's bottom
            // lies below the pane; otherwise it stays as is.
            var vOffset = csv.ScrollableHeight > 0 && rect.Bottom > canvasRect.Bottom
                ? csv.VerticalOffset + (rect.Bottom - canvasRect.Bottom) 
                : csv.VerticalOffset;

            // Offsets are clamped at zero; only a cell past the pane's right or bottom edge moves
            // them.
            if (hOffset < 0)
            {
                hOffset = 0;
            }

            if (vOffset < 0)
            {
                vOffset = 0;
            }

            SetHorizontalOffset(hOffset);
            SetVerticalOffset(vOffset);

            var currentPosition = rangeViewModel.Position;

            // The selection is moved back by the same amount the content scrolled so it stays over
            // the cell.
            rangeViewModel.Position = new RectInt(currentPosition.X - (int)hOffset, currentPosition.Y - (int)vOffset, 
                currentPosition.Width, currentPosition.Height);
        }

        /// <summary>
        /// Scrolls the cell left or up to make it visible.
        /// </summary>
        /// <param name="selectedRange">The selected range to be activated.</param>
        /// <param name="csv">.</param>
        /// <param name="rect">The proposed rect.</param>
        /// /// <param name="adjustForHOff">True to adjust the horizontal offset to display around the cell being moved to .</param>
        /// /// <param name="adjustForVOff">True to adjust the vertical offset to display around the cell being moved to .</param>
        private void ScrollSelectionLeftOrUp(SelectedRangeViewModel selectedRange, ScrollViewer csv, Rect rect, bool adjustForHOff = true,  bool adjustForVOff = true)
        {
            var currentPosition = selectedRange.Position;
            double hOffsetMove = 0, vOffsetMove = 0;
            // Converts the selection's position to viewport coordinates by removing the current
            // scroll offsets.
            var adjustedRect = new Rect(currentPosition.X - (int)csv.HorizontalOffset, currentPosition.Y - (int)csv.VerticalOffset, rect.Width,
                rect.Height);

            if (adjustForHOff)
            {
                //If the cell should be displaying behind the freeze panes area, move the current offset back enough so that it displays correctly
                if (adjustedRect.Left <= Model.Column1Width.Value && csv.HorizontalOffset > 1)
                {
                    // Example: frozen column width 80 and a cell left edge at 30 gives a move of
                    // 50 so the cell clears the frozen columns.
                    hOffsetMove = (Model.Column1Width.Value - adjustedRect.Left);
                }
            }

            if (adjustForVOff)
            {
                //If the adjustedRect is hidden behind the row 1 area(top or bottom are behind the row1headerrow area)
                if (adjustedRect.Bottom < Model.Row1Height.Value)
                {
                    vOffsetMove = (Model.Row1Height.Value - adjustedRect.Bottom);
                }

                // Checked after the bottom test so that, when both apply, the move based on the
                // top edge is kept and the whole cell clears the frozen rows.
                if (adjustedRect.Top < Model.Row1Height.Value)
                {
                    vOffsetMove = (Model.Row1Height.Value - adjustedRect.Top);
                }
            }

            if (hOffsetMove < 0)
            {
                hOffsetMove = 0;
            }

            if (vOffsetMove < 0)
            {
                vOffsetMove = 0;
            }

            selectedRange.Position = new RectInt((int)adjustedRect.Left + (int)hOffsetMove,
                (int)adjustedRect.Top + (int)vOffsetMove, currentPosition.Width, currentPosition.Height);
            // The move is subtracted from the scroll bar value and floored at zero, for example a
            // value of 30 with a move of 50 gives 0.
            hOffsetMove = Model.HorizontalScrollBar.Value <= hOffsetMove ? 0 : Model.HorizontalScrollBar.Value - hOffsetMove;
            vOffsetMove = Model.VerticalScrollBar.Value <= vOffsetMove ? 0 : Model.VerticalScrollBar.Value - vOffsetMove;
            SetVerticalOffset(vOffsetMove);
            SetHorizontalOffset(hOffsetMove);
        }

        #endregion


        #region Scroll Actions

        /// <summary>
        /// Track the scrollable changing.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Canvas4_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Ignored while hidden or while this control is already syncing, which stops a
            // feedback loop with SetHorizontalOffset and SetVerticalOffset.
            if (Visibility != Visibility.Visible || _scrolling ||
                Model == null || Model.HorizontalScrollBar == null || Model.VerticalScrollBar == null)
            {
                return;
            }

            _scrolling = true;

            //Compare scroll bars at the bottom to the size )in pixels) for the viewable area
            if (Model.HorizontalScrollBar.ViewportSize != Canvas4.ScrollableWidth)
            {
                Model.HorizontalScrollBar.Minimum = 0;
                Model.HorizontalScrollBar.Maximum = Canvas4.ScrollableWidth;
                Model.HorizontalScrollBar.Value = Canvas4.HorizontalOffset;
            }

            if (Model.VerticalScrollBar.ViewportSize != Canvas4.ScrollableHeight)
            {
                Model.VerticalScrollBar.Minimum = 0;
                Model.VerticalScrollBar.Maximum = Canvas4.ScrollableHeight;
                Model.VerticalScrollBar.Value = Canvas4.VerticalOffset;
            }

            Model.HorizontalScrollBar.ViewportSize = Canvas4.ViewportWidth;
            Model.VerticalScrollBar.ViewportSize = Canvas4.ViewportHeight;
            _scrolling = false;
        }

        /// <summary>
        /// Sets the vertical offset.
        /// </summary>
        /// <param name="vOff">The new vertical offset.</param>
        private void SetVerticalOffset(double vOff, bool adjustForSmallChange = false)
        {
            //remember bottom right canvas is the master
            var refCurrentOffset = Canvas4.VerticalOffset;
            var offsetChangeAmt = vOff - refCurrentOffset;

            // A change of at most one unit counts as a scroll bar arrow step and is widened to the
            // small change size.
            if (adjustForSmallChange && offsetChangeAmt != 0 && Math.Abs(offsetChangeAmt) <= 1)
            {
                vOff = Canvas4.VerticalOffset + CalculateOffset(offsetChangeAmt, VerticalSmallChange);
            }

            // snap to the very top if we are less than one pixel away. this is for consistency with horizontal
            // snapping.
            //
            if (vOff < 1)
            {
                // Offsets under one pixel snap to zero, matching the horizontal handling.
                vOff = 0;
            }

            Model.VerticalScrollBar.Value = vOff;
            // Only the frozen columns pane and the scrolling pane scroll vertically; the frozen
            // rows stay put.
            Canvas3.ScrollToVerticalOffset(vOff);
            Canvas4.ScrollToVerticalOffset(vOff);
        }

        /// <summary>
        /// Sets the horizontal offset.
        /// </summary>
        /// <param name="hOff">The new horizontal offset.</param>
        private void SetHorizontalOffset(double hOff, bool adjustForSmallChange = false)
        {
            //remember bottom right canvas is the master
            var refCurrentOffset = Canvas4.HorizontalOffset;
            var offsetChangeAmt = hOff - refCurrentOffset;

            if (adjustForSmallChange && offsetChangeAmt != 0 && Math.Abs(offsetChangeAmt) <= 1)
            {
                hOff = Canvas4.HorizontalOffset + CalculateOffset(offsetChangeAmt, HorizontalSmallChange);
            }

            // snap to the very top if we are less than one pixel away.  This is to
            // compensate for the inevitable math errors you can get with all of these moving
            // components, should prevent the ACE from getting hidden behind a freeze pane row header/corner when
            // the ACE is moved to a new view position in the 0,0 location.
            //
            if (hOff < 1)
            {
                hOff = 0;
            }

            Model.HorizontalScrollBar.Value = hOff;
            // Only the frozen rows pane and the scrolling pane scroll horizontally; the frozen
            // columns stay put.
            Canvas2.ScrollToHorizontalOffset(hOff);
            Canvas4.ScrollToHorizontalOffset(hOff);
        }

        /// <summary>
        /// Calculates the desired offset based on what the change amount was.
        /// </summary>
        /// <returns>The offset.</returns>
        /// <param name="actualChangeAmount">Offset change amount.</param>
        /// <param name="neededChangeAmount">Percentage.</param>
        private double CalculateOffset(double actualChangeAmount, double neededChangeAmount)
        {
            // Returns the small change minus the part already applied, signed like the request;
            // example: step 96 and change -1 gives -95, so the total move is -96.
            double offSet = neededChangeAmount - Math.Abs(actualChangeAmount);

            if (actualChangeAmount < 0)
            {
                return -offSet;
            }

            return offSet;
        }

        public double HorizontalSmallChange { get; set; }

        public double VerticalSmallChange { get; set; }

        #endregion

        #endregion
    }
}
