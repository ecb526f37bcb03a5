/*
 * Lays out a sheet as a matrix view: positioned rows and columns, the visible cells, borders and
 * graphics, watermarks and custom images, and the mapping between view matrix positions and view
 * position ids. It also resolves merged ranges, cell lookups by bound id or by position, and
 * print-area expansion. ResetLayout, Refresh and UpdateCellLayout act on the whole layout or on a
 * range, and the layout is disposable.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Presentation.Layout.Paginator;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Presentation.Layout
{
    public interface ISheetLayout : IMatrixViewLayout, IViewLayout, IHasExpandedSections, IDisposable
    {
        IList<PositionedColumn> PositionedCols { get; }
        IList<PositionedRow> PositionedRows { get; }
        ISheetPresentation Sheet { get; set; }
        IEnumerable<LayedOutCell> VisibleCells { get; }
        IEnumerable<LayedOutCell> NonTrivialVisibleCells { get; }
        /// <summary>
        /// Borders are a method rather than a property because the result takes a printing flag.
        /// </summary>
        IEnumerable<LayedOutBorder> VisibleBorders(bool forPrinting);

        IEnumerable<LayedOutGraphic> VisibleGraphics { get; }
        IEnumerable<LayedOutGraphic> AllGraphics { get; }
        IEnumerable<GraphicImageSheetItem> CustomGraphics { get; set; }
        IEnumerable<LayedOutTextWatermark> Watermarks { get; set; }

        bool ShowHiddenRowsAndColumns { get; set; }

        /// <summary>
        /// GetViewPosId and ToViewMatrixPos convert in opposite directions between a view matrix
        /// position and its id.
        /// </summary>
        ViewPosId GetViewPosId(MatrixPos viewPos);

        MatrixPos ToViewMatrixPos(ViewPosId id);

        /// <summary>
        /// Besides the range for pos, the out parameter reports whether that position is merged.
        /// </summary>
        MatrixRange GetMergedRange(MatrixPos pos, out bool isMerged);
        bool MatrixPosVisible(ViewPosId sheetElement);

        MatrixRange ExpandPrintArea(MatrixRange printArea);

        IEnumerable<LayedOutCell> FindCellsByBoundId(IUniformId uniformId);

        MatrixCellPresentationCellInfo GetMatrixCell(MatrixPos pos);

        VisibleCellInfo GetVisibleCellInfo(MatrixPos cell1);

        IMatrixCellPresentation GetMatrixCellPresentationFromViewPos(MatrixPos cell1);

        void UpdateCellLayout(MatrixRange cell1);

        bool UsePrintTheseRows { get; set; }
        bool AutosizeUserCells { get; set; }

        void ResetLayout();
        void Refresh();   
    }
}
