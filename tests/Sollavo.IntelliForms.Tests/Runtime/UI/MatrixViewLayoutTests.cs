using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reflection;
using Sollavo.Core.Collections;
using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UniformIds;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Runtime.UI
{
    /// <summary>
    /// The grid layout under the sheet view: rows and columns of a sheet placed on the device
    /// through the viewport mapping, hit testing, and moving the viewport.
    /// </summary>
    public class MatrixViewLayoutTests
    {
        private sealed class Layout : MatrixViewLayout
        {
            public Layout(IMatrixLayoutDimensions sheet)
            {
                // The sheet definition is set before InitializeView.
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
                // Each row or column gets an id and a number equal to its 1-based index, and a
                // size in inches.
                return new RowColDimension { Id = new RowColId(0, number, 0), RowColNumber = number, Size = Dimension.FromInches(inches) };
            }

            public IEnumerable<RowColDimension> RowHeights => Enumerable.Range(1, 3).Select(r => Span(r, 0.25));
            public IEnumerable<RowColDimension> ColumnWidths => Enumerable.Range(1, 2).Select(c => Span(c, 1));
            public int NumRows => 3;
            public int NumCols => 2;
            public bool ShowHiddenRowsAndColumns { get; set; }
            public bool UsePrintTheseRows { get; set; }
            public IEnumerable<IExpandedSection> ExpandedSections => Enumerable.Empty<IExpandedSection>();
            public IExpandedSection GetExpandedSection(ViewPosId viewPos) => null;
            public IExpandedSection GetExpandedSection(string sectionName) => null;
            public ViewPosId GetViewPosIdFromPresentationPos(MatrixPos pos, int recordNum = 0) => default(ViewPosId);
            /// <summary>
            /// Never emits, so the layout sees no change to the sheet after it is set up.
            /// </summary>
            public IObservable<IMatrixLayoutDimensions> Changed => Observable.Never<IMatrixLayoutDimensions>();
            public void Clear() { }
        }

        /// <summary>
        /// A sheet that answers only for its name, its expandable sections and its column formats.
        /// (The program's sheet presentation holds WPF types, which this host lacks.)
        /// </summary>
        public class SectionedSheet : DispatchProxy
        {
            public IItemProvider<string, ISheetSection> Sections;
            public IFormatSpans<ColFormat> ColFormats;

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                // Dispatches by member name, with property getters arriving as get_X; a call to
                // any other member fails with NotSupportedException naming that member.
                switch (targetMethod.Name)
                {
                    case "get_Name": return "Page1";
                    case "get_ExpandableSections": return Sections;
                    case "get_ColFormats": return ColFormats;
                }
                throw new NotSupportedException(targetMethod.Name);
            }
        }

        /// <summary>
        /// The formats of columns 1 to n, one a column.
        /// </summary>
        public class ColumnFormats : DispatchProxy
        {
            public ColFormat[] Formats;

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                switch (targetMethod.Name)
                {
                    // Column numbers are 1-based: GetFormats(3) skips two formats and yields those
                    // of columns 3 to 5, and GetCombinedFormat(3) returns Formats[2].
                    case "GetFormats": return Formats.Skip((int)args[0] - 1);
                    case "GetCombinedFormat": return Formats[(int)args[0] - 1];
                }
                throw new NotSupportedException(targetMethod.Name);
            }
        }

        /// <summary>
        /// The program's empty calculation model, with no cell behind a section's record array and
        /// a recalculation when told. (The program's other models need a formset, whose calculation
        /// context loads WPF.)
        /// </summary>
        private sealed class RecalculatingModel : EmptySheetCalcModelAdaptor, ICalcModelAdaptor
        {
            /// <summary>
            /// Tests push a value here to stand for a recalculation.
            /// </summary>
            public readonly Subject<UnusedType> Recalculations = new Subject<UnusedType>();

            /// <summary>
            /// new hides the base members, and because the class lists ICalcModelAdaptor again,
            /// calls through the interface reach these versions. No cell and no id are resolved, so
            /// a bound section finds no array cell.
            /// </summary>
            public new IUniformId ResolveBackingCell(IUniformId cellId, out ICell cell)
            {
                cell = null;
                return null;
            }

            /// <summary>
            /// Through the interface, Recalculated is the test's subject.
            /// </summary>
            public new IObservable<UnusedType> Recalculated => Recalculations;
        }

        private sealed class Section : ISheetSection
        {
            public Section(string id) { Id = id; }
            public string Id { get; }
            public SectionOrientation Orientation { get; set; }
            public SheetSectionType SectionType { get; set; }
            public int Start { get; set; }
            public int Stride { get; set; }
            public int MinVisibleRecords { get; set; }
            public int MaxVisibleRecords { get; set; }
            public IUniformId BoundArray { get; set; }
            public string ActiveRecordName { get; set; }
        }

        [Fact]
        public void CellsArePlacedAtTheirPixelPositionsAndFoundAgainByPoint()
        {
            var layout = new Layout(new Sheet());

            // 96 DPI: a quarter inch is 24 pixels, an inch 96.
            var cell = layout.MatrixPosToScreenLocation(new MatrixPos(2, 2));
            // Row 2 starts after one 24-pixel row and column 2 after one 96-pixel column, so the
            // cell sits at (96, 24) and is 96 wide and 24 high; by default all three rows and both
            // columns are visible.
            Assert.Equal(new RectInt(96, 24, 96, 24), cell);
            Assert.Equal(new MatrixRange(1, 1, 3, 2), layout.VisibleRange);

            // (100, 30) falls in x 96–191 and y 24–47, which is row 2, column 2; x 500 lies past
            // the 192 pixels of both columns, so no cell is found.
            Assert.Equal(new MatrixPos(2, 2), layout.ScreenPosToMatrixPos(new PointInt(100, 30)));
            Assert.True(layout.ScreenPosToMatrixPos(new PointInt(500, 30)).Invalid);

            var merged = layout.MatrixRangeToScreenLocation(new MatrixRange(1, 1, 2, 2));
            // Rows 1–2 and columns 1–2 span 2×96 by 2×24 pixels from the origin.
            Assert.Equal(new RectInt(0, 0, 192, 48), merged);
        }

        [Fact]
        public void MovingTheViewportToARowPutsThatRowAtTheTopAndTellsTheListeners()
        {
            var layout = new Layout(new Sheet());
            var changes = 0;
            layout.ViewLayoutChanged += (s, e) => changes++;

            // Resize and the move each raise ViewLayoutChanged, which makes two changes. A view 24
            // pixels high holds one row, so after the move only row 2 is visible, with both
            // columns across 192 pixels.
            layout.Resize(192, 24);
            layout.MoveModelViewport(new MatrixPos(2, 1));

            Assert.Equal(2, changes);
            Assert.Equal(0, layout.MatrixPosToScreenLocation(new MatrixPos(2, 1)).Top);
            Assert.Equal(new MatrixRange(2, 1, 2, 2), layout.VisibleRange);
        }

        [Fact]
        public void ALockedViewWaitsAndRunsTheLastChangeWhenUnlocked()
        {
            var layout = new Layout(new Sheet());
            var changes = 0;
            layout.ViewLayoutChanged += (s, e) => changes++;

            layout.LockView = true;
            // While the view is locked the move raises nothing; unlocking raises one change and
            // puts row 3 at the top.
            layout.MoveModelViewport(new MatrixPos(3, 1));
            Assert.Equal(0, changes);

            layout.LockView = false;
            Assert.Equal(1, changes);
            Assert.Equal(0, layout.MatrixPosToScreenLocation(new MatrixPos(3, 1)).Top);
        }

        [Fact]
        public void ACellOnTheRowOfAVerticalDetailSectionBelongsToThatSection()
        {
            var sections = new DictionaryItemProvider<string, ISheetSection>(name => new Section(name));
            bool created;
            ISheetSection dependents = sections.GetOrCreateItem("Dependents", out created);
            dependents.Orientation = SectionOrientation.Vertical;
            dependents.SectionType = SheetSectionType.Detail;
            // Start 5 with stride 1: row 5 repeats once for each record, with up to four records
            // visible.
            dependents.Start = 5;
            dependents.Stride = 1;
            dependents.MaxVisibleRecords = 4;
            dependents.ActiveRecordName = "Dependent";
            // DispatchProxy.Create returns the interface, and the cast through object reaches the
            // proxy class so that its fields can be set.
            var sheet = DispatchProxy.Create<ISheetPresentation, SectionedSheet>();
            ((SectionedSheet)(object)sheet).Sections = sections;

            var dimensions = new SheetDimensionAdapter(sheet, SheetSectionCursorProvider.Create(), new EmptySheetCalcModelAdaptor(), null);

            // Row 5 repeats once per dependent, so a cell on it is a record's cell of the section.
            ViewPosId cell = dimensions.GetViewPosIdFromPresentationPos(new MatrixPos(5, 2));
            // The cell maps to record 1 of the section, and looking the section up by that view
            // position gives the same object as looking it up by name.
            Assert.Equal(1, cell.RowPos.Record);
            Assert.Same(dimensions.GetExpandedSection("Dependents"), dimensions.GetExpandedSection(cell));
        }

        [Fact]
        public void EachColumnSectionKeepsTheWidthsOfItsOwnColumns()
        {
            var sections = new DictionaryItemProvider<string, ISheetSection>(name => new Section(name));
            bool created;
            // Two horizontal sections, at columns 2 and 4, each one column wide with exactly one
            // visible record.
            foreach (var start in new[] { 2, 4 })
            {
                ISheetSection section = sections.GetOrCreateItem("Column" + start, out created);
                section.Orientation = SectionOrientation.Horizontal;
                section.SectionType = SheetSectionType.Detail;
                section.Start = start;
                section.Stride = 1;
                section.MinVisibleRecords = 1;
                section.MaxVisibleRecords = 1;
                section.ActiveRecordName = "Record" + start;
            }
            var formats = DispatchProxy.Create<IFormatSpans<ColFormat>, ColumnFormats>();
            // Column n is n inches wide.
            ((ColumnFormats)(object)formats).Formats = Enumerable.Range(1, 5).Select(c => new ColFormat(Dimension.FromInches(c))).ToArray();
            var sheet = DispatchProxy.Create<ISheetPresentation, SectionedSheet>();
            ((SectionedSheet)(object)sheet).Sections = sections;
            ((SectionedSheet)(object)sheet).ColFormats = formats;

            var dimensions = new SheetDimensionAdapter(sheet, SheetSectionCursorProvider.Create(), new EmptySheetCalcModelAdaptor(), null);

            // With one record in each section, the widths stay at 1 to 5 inches in column order,
            // so each section column keeps its own width.
            Assert.Equal(new[] { 1.0, 2, 3, 4, 5 }, dimensions.ColumnWidths.Select(c => c.Size.Inches));
        }

        [Fact]
        public void ASectionTellsItsListenersWhenItsRecordCountChanges()
        {
            var sections = new DictionaryItemProvider<string, ISheetSection>(name => new Section(name));
            bool created;
            ISheetSection dependents = sections.GetOrCreateItem("Dependents", out created);
            dependents.Orientation = SectionOrientation.Vertical;
            dependents.SectionType = SheetSectionType.Detail;
            dependents.Start = 5;
            dependents.Stride = 1;
            dependents.MaxVisibleRecords = 4;
            // The section is bound to an array argument, but the model resolves no backing cell
            // for it.
            dependents.BoundArray = UniformId.CreateArgumentUniformId("Dependents");
            dependents.ActiveRecordName = "Dependent";
            var sheet = DispatchProxy.Create<ISheetPresentation, SectionedSheet>();
            ((SectionedSheet)(object)sheet).Sections = sections;
            var model = new RecalculatingModel();
            var dimensions = new SheetDimensionAdapter(sheet, SheetSectionCursorProvider.Create(), model, null);
            IExpandedSection section = dimensions.GetExpandedSection("Dependents");
            var counts = new List<int>();
            // Each Updated notification records the section's record count at that moment.
            section.Updated.Subscribe(s => counts.Add(s.NumRecords));

            // The first recalculation gives the section without an array cell its one record.
            model.Recalculations.OnNext(UnusedType.UnusedValue);

            // Exactly one notification has arrived in total, carrying 1 record.
            Assert.Equal(new[] { 1 }, counts);
        }

        [Fact]
        public void ClearingAnAdapterWithoutAVisibilityResolverEndsItsRecalculationSubscription()
        {
            var sheet = DispatchProxy.Create<ISheetPresentation, SectionedSheet>();
            ((SectionedSheet)(object)sheet).Sections = new DictionaryItemProvider<string, ISheetSection>(name => new Section(name));
            var model = new RecalculatingModel();
            var dimensions = new SheetDimensionAdapter(sheet, SheetSectionCursorProvider.Create(), model, null);

            // Clearing must drop the subscription to Recalculated, and HasObservers on the subject
            // shows whether any subscription is left.
            dimensions.Clear();

            Assert.False(model.Recalculations.HasObservers);
        }
    }
}
