using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Sollavo.Taxes.UI
{
    /// <summary>
    /// Lays children out in rows of equal height, one column width per row, filling left to right
    /// and stacking rows either down from the top or up from the bottom.
    /// </summary>
    public class UniformWrapPanel : Panel
    {
        #region enums

        #region helper classes

        /// <summary>
        /// Hides whether rows advance down or up, so the arrange loop does not depend on the wrap
        /// direction.
        /// </summary>
        private interface INextRow
        {
            double GetCurrentRowPosition();
            void NextRow();
        }

        /// <summary>
        /// Helper class for determining the next row.  This moves a row from the top to the bottom
        /// </summary>
        private class NextDownwardRow : INextRow
        {
            private double _currentRow;
            private double _rowHeight;

            public NextDownwardRow(double rowHeight)
            {
                this._currentRow = 0;
                this._rowHeight = rowHeight;
            }

            public double GetCurrentRowPosition()
            {
                return this._currentRow;
            }

            public void NextRow()
            {
                this._currentRow += this._rowHeight;
            }
        }

        /// <summary>
        /// Helper class for determining the next row.  This moves a row from the bottom to the top
        /// </summary>
        private class NextUpwardRow : INextRow
        {
            private double _currentRow;
            private double _rowHeight;

            /// <summary>
            /// The first row sits at the bottom, for example totalHeight 300 and rowHeight 40 gives
            /// 260, then 220 and so on; a row taller than the panel starts at a negative offset.
            /// </summary>
            public NextUpwardRow(double rowHeight, double totalHeight)
            {
                this._currentRow = totalHeight - rowHeight;
                this._rowHeight = rowHeight;
            }

            public double GetCurrentRowPosition()
            {
                return this._currentRow;
            }

            public void NextRow()
            {
                this._currentRow -= this._rowHeight;
            }
        }

        #endregion helper classes

        #endregion enums

        #region properties

        public ChildWrapDirection ChildWrapDirection
        {
            get
            {
                return (ChildWrapDirection)this.GetValue(ChildWrapDirectionProperty);
            }
            set
            {
                this.SetValue(ChildWrapDirectionProperty, value);
                // Direction only changes where rows are placed, not the measured size, so arrange
                // alone is invalidated.
                this.InvalidateArrange();
            }
        }

        [TypeConverter(typeof(LengthConverter))]
        public double DesiredChildWidth
        {
            get
            {
                return (double)this.GetValue(DesiredChildWidthProperty);
            }
            set
            {
                this.SetValue(DesiredChildWidthProperty, value);
                // Width feeds the per-row count and so the row count, hence a new measure pass.
                this.InvalidateMeasure();
            }
        }

        #endregion properties

        #region methods

        /// <summary>
        /// Gets the maximum desired size of a child control.
        /// </summary>
        /// <remarks>
        /// If the DesiredWidth is set, then we use this as the Width, else we use the child controls' maximum size
        /// Additionally, we will force the width to stay equal among all controls removing white space
        /// </remarks>
        private Size GetDesiredChildSize()
        {
            var maxChildSize = new Size(0d, 0d);
            // NaN means unset, so children are measured unconstrained; otherwise they are measured
            // at the fixed width with unbounded height.
            var availableSize = new Size(double.IsNaN(this.DesiredChildWidth) ? double.PositiveInfinity : this.DesiredChildWidth, double.PositiveInfinity);

            foreach (UIElement element in this.Children)
            {
                // Children that already hold a valid measure keep it, so they are not re-measured
                // against the current width.
                if (!element.IsMeasureValid)
                {
                    element.Measure(availableSize);
                }

                maxChildSize.Width = Math.Max(maxChildSize.Width, element.DesiredSize.Width);
                maxChildSize.Height = Math.Max(maxChildSize.Height, element.DesiredSize.Height);
            }

            // Every child gets the same cell, the widest child unless a width is set, and always
            // the tallest child height.
            return new Size(double.IsNaN(this.DesiredChildWidth) ? maxChildSize.Width : this.DesiredChildWidth, maxChildSize.Height);
        }

        /// <summary>
        /// Gets the number of rows given the available width and desied child
        /// </summary>
        private double GetNumberOfRows(double availableWidth, double desiredChildWidth)
        {
            //First calculate the number of controls we can fit in the desired width horizontally
            //**NOTE** that we floor here because we do not want to include any partial controls in the width, we items to be completely within the given width
            //any left over width will be distrubuted later on
            double controlsPerRow = Math.Floor(availableWidth / desiredChildWidth);

            //calculate the number of rows to use by using the maximum height we came up with and how many can fit while staying within the availableSize
            //Get the ceiling here because we want to expand each row to fit instead of leaving extra white space at the bottom
            double rows = Math.Ceiling(this.Children.Count / controlsPerRow);

            // With less room than one child, controlsPerRow is zero and the division yields
            // infinity, so fall back to one child per row.
            if (double.IsInfinity(rows))
            {
                rows = this.Children.Count;
            }

            return rows;
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            //We are trying to fit as many child controls as possible inside of the available width, so we want to
            //get the maximum child control width (unless DesiredWidth is set, then we will use that to calculate the controls per row)
            var desiredChildSize = this.GetDesiredChildSize();

            //Now we have the maximum height and maximum width
            // With unbounded width every child fits on a single row.
            var numberOfRows = double.IsInfinity(availableSize.Width) ? Math.Min(1, this.Children.Count) : this.GetNumberOfRows(availableSize.Width, desiredChildSize.Width);

            //now calculate the actual height
            var totalHeight = desiredChildSize.Height * numberOfRows;

            // Width is returned as given, except that an unbounded availableSize gives the width
            // of all children side by side.
            var measuredWidth = double.IsInfinity(availableSize.Width) ? desiredChildSize.Width * this.Children.Count : availableSize.Width;
            return new Size(measuredWidth, totalHeight);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            //first decide if we need to place the next location at the top or the bottom
            //get the total child desired size (we need this to determine the correct height to pass in)
            var desiredChildSize = this.GetDesiredChildSize();

            INextRow nextRow;

            if (this.ChildWrapDirection == ChildWrapDirection.Downward)
            {
                nextRow = new NextDownwardRow(desiredChildSize.Height);
            }
            else
            {
                // Upward rows are anchored to the arranged height, not the measured one.
                nextRow = new NextUpwardRow(desiredChildSize.Height, finalSize.Height);
            }

            //get the total child desired size (we need this to determine the correct width to pass in)
            //child controls left to right (fills one row at a time)
            var numberOfRows = this.GetNumberOfRows(finalSize.Width, desiredChildSize.Width);

            //Count how many items we can fit into the available width so we can split
            //Since we floored before, we need to increase the size to the min of controlsPerRow or the available width
            double controlsPerRow = Math.Floor(finalSize.Width / desiredChildSize.Width);
            // Keeps at least one child per row so adjustedWidth and the wrap test stay finite.
            if (controlsPerRow < 1)
            {
                controlsPerRow = 1;
            }

            // Spreads leftover width across full rows, for example 500 wide with 120 wide children
            // gives 4 per row at 125 each.
            var adjustedWidth = finalSize.Width / controlsPerRow;
            var currentLeftOffset = 0.0;
            // Row index is one-based to compare against numberOfRows; every row but the last is
            // stretched.
            var currentRowIndex = 1;
            var currentChildIndexInRow = 0;

            foreach (UIElement child in this.Children)
            {
                currentChildIndexInRow++;

                if (currentChildIndexInRow > controlsPerRow)
                {
                    currentChildIndexInRow = 1;

                    currentLeftOffset = 0;

                    nextRow.NextRow();

                    currentRowIndex++;
                }

                // The last row keeps the natural child width, capped at the panel width, so a
                // partial row is not stretched across the panel.
                var calculatedWidth = currentRowIndex < numberOfRows ? adjustedWidth : Math.Min(desiredChildSize.Width, finalSize.Width);

                child.Arrange(new Rect(new Point(currentLeftOffset, nextRow.GetCurrentRowPosition()), new Size(calculatedWidth, desiredChildSize.Height)));

                currentLeftOffset += calculatedWidth;
            }

            return finalSize;
        }

        #endregion methods

        #region attached properties

        private static ChildWrapDirection GetChildWrapDirection(DependencyObject d)
        {
            return (ChildWrapDirection)d.GetValue(ChildWrapDirectionProperty);
        }

        private static void SetChildWrapDirection(DependencyObject d, ChildWrapDirection value)
        {
            d.SetValue(ChildWrapDirectionProperty, value);
        }

        #endregion attached properties

        #region dependency properties

        public static DependencyProperty ChildWrapDirectionProperty = DependencyProperty.Register(
            "ChildWrapDirection",
            typeof(ChildWrapDirection),
            typeof(UniformWrapPanel),
            new PropertyMetadata(ChildWrapDirection.Downward));

        public static DependencyProperty DesiredChildWidthProperty = DependencyProperty.Register(
            "DesiredChildWidth",
            typeof(double),
            typeof(UniformWrapPanel),
            new PropertyMetadata(double.NaN));

        #endregion dependency properties
    }
}
