using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Presentation.Layout;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Runtime.UI
{
    /// <summary>
    /// The grid layout under the sheet view: rows and columns of a sheet placed on the device
    /// through the viewport mapping, hit testing, and moving the viewport.
    /// </summary>
    public class MatrixViewLayoutTests
    {
        /// <summary>
        /// Sets the sheet and builds the view in the constructor, so the layout can be used right
        /// after it is made.
        /// </summary>
        private sealed class Layout : MatrixViewLayout
        {
            public Layout(IMatrixLayoutDimensions sheet)
            {
                SetSheetDefinition(sheet);
                InitializeView();
            }
        }

        /// <summary>
        /// Three rows a quarter inch high and two columns an inch wide.
        /// </summary>
        private sealed class Sheet : IMatrixLayoutDimensions
        {
            private static RowColDimension Span(int number, double inches)
            {
                // The id is built from the row or column number alone.
                return new RowColDimension { Id = new RowColId(0, number, 0), RowColNumber = number, Size = Dimension.FromInches(inches) };
            }

            /// <summary>
            /// Three rows of 0.25 in make 0.75 in in all; two columns of 1 in make 2 in.
            /// </summary>
            public IEnumerable<RowColDimension> RowHeights => Enumerable.Range(1, 3).Select(r => Span(r, 0.25));
            public IEnumerable<RowColDimension> ColumnWidths => Enumerable.Range(1, 2).Select(c => Span(c, 1));
            public int NumRows => 3;
            public int NumCols => 2;
            public bool ShowHiddenRowsAndColumns { get; set; }
            public bool UsePrintTheseRows { get; set; }
            public IEnumerable<IExpandedSection> ExpandedSections => Enumerable.Empty<IExpandedSection>();
            /// <summary>
            /// There are no expanded sections, so every row and column maps one to one.
            /// </summary>
            public IExpandedSection GetExpandedSection(ViewPosId viewPos) => null;
            public IExpandedSection GetExpandedSection(string sectionName) => null;
            public ViewPosId GetViewPosIdFromPresentationPos(MatrixPos pos, int recordNum = 0) => default(ViewPosId);
            /// <summary>
            /// Never raises Changed, so the layout is not rebuilt during a test.
            /// </summary>
            public IObservable<IMatrixLayoutDimensions> Changed => Observable.Never<IMatrixLayoutDimensions>();
            public void Clear() { }
        }

        [Fact]
        public void CellsArePlacedAtTheirPixelPositionsAndFoundAgainByPoint()
        {
            var layout = new Layout(new Sheet());

            // 96 DPI: a quarter inch is 24 pixels, an inch 96.
            var cell = layout.MatrixPosToScreenLocation(new MatrixPos(2, 2));
            // Cell (2,2) is one column and one row in: left 96, top 24, size 96 by 24.
            Assert.Equal(new RectInt(96, 24, 96, 24), cell);
            Assert.Equal(new MatrixRange(1, 1, 3, 2), layout.VisibleRange);

            // (100,30) falls in column 2 (x 96 to 191) and row 2 (y 24 to 47).
            Assert.Equal(new MatrixPos(2, 2), layout.ScreenPosToMatrixPos(new PointInt(100, 30)));
            // x = 500 is past the sheet's right edge at 192, so no cell is hit.
            Assert.True(layout.ScreenPosToMatrixPos(new PointInt(500, 30)).Invalid);

            var merged = layout.MatrixRangeToScreenLocation(new MatrixRange(1, 1, 2, 2));
            // Rows 1–2 and columns 1–2 make one rectangle: 2 × 96 = 192 wide and 2 × 24 = 48 high.
            Assert.Equal(new RectInt(0, 0, 192, 48), merged);
        }

        [Fact]
        public void MovingTheViewportToARowPutsThatRowAtTheTopAndTellsTheListeners()
        {
            var layout = new Layout(new Sheet());
            var changes = 0;
            layout.ViewLayoutChanged += (s, e) => changes++;

            // A 192 by 24 viewport holds both columns but only one row. The resize and the move
            // each raise one event, hence 2.
            layout.Resize(192, 24);
            layout.MoveModelViewport(new MatrixPos(2, 1));

            Assert.Equal(2, changes);
            // Row 2 is now at the top and is the only visible row.
            Assert.Equal(0, layout.MatrixPosToScreenLocation(new MatrixPos(2, 1)).Top);
            Assert.Equal(new MatrixRange(2, 1, 2, 2), layout.VisibleRange);
        }

        [Fact]
        public void ALockedViewWaitsAndRunsTheLastChangeWhenUnlocked()
        {
            var layout = new Layout(new Sheet());
            var changes = 0;
            layout.ViewLayoutChanged += (s, e) => changes++;

            // While the view is locked, the move is held back and no event is raised.
            layout.LockView = true;
            layout.MoveModelViewport(new MatrixPos(3, 1));
            Assert.Equal(0, changes);

            // Unlocking applies the held move with a single event, and row 3 then sits at the top.
            layout.LockView = false;
            Assert.Equal(1, changes);
            Assert.Equal(0, layout.MatrixPosToScreenLocation(new MatrixPos(3, 1)).Top);
        }
    }
}
