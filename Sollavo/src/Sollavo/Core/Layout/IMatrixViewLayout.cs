/*
 * Extends a view layout with a matrix grid, converting between cell positions or ranges, screen
 * pixel rectangles and model dimensions. A sheet definition and a viewport mapping anchored at an
 * upper-left cell are set on it, and the visible range and cell location matrices are exposed for
 * reading.
 */
using Sollavo.Core.Matrix;

namespace Sollavo.Core.Layout
{
    public interface IMatrixViewLayout : IViewLayout
    {
        /// <summary>
        /// All locations in the underlying storage.
        /// </summary>
        IMatrix<VisibleCellInfo> AllCellLocations { get; }

        /// <summary>
        /// Cells that could be visible.
        /// </summary>
        IMatrix<VisibleCellInfo> VisibleCellLocations { get; }

        MatrixRange VisibleRange { get; }

        void SetSheetDefinition(IMatrixLayoutDimensions sheet);

        /// <summary>
        /// Maps a pixel point back to a cell, the reverse direction of MatrixPosToScreenLocation.
        /// </summary>
        MatrixPos ScreenPosToMatrixPos(PointInt positionInPixels);

        RectInt MatrixPosToScreenLocation(MatrixPos position);
        RectDimension MatrixPosToModelDimensions(MatrixPos position);

        RectInt MatrixRangeToScreenLocation(MatrixRange range);
        RectDimension MatrixRangeToModelDimensions(MatrixRange range);

        /// <summary>
        /// Returns the screen rectangle and the model rectangle of one cell in a single call,
        /// through two out parameters.
        /// </summary>
        void ComputeCellLocation(MatrixPos pos, out RectInt screenPos, out RectDimension modelPos);

        /// <summary>
        /// Range form of ComputeCellLocation, giving both rectangles for a whole MatrixRange.
        /// </summary>
        void ComputeRangeLocation(MatrixRange range, out RectInt screenPos, out RectDimension modelPos);

        /// <summary>
        /// The overload without screenDpi takes no resolution, so the dpi used then is whatever the
        /// implementation keeps.
        /// </summary>
        void SetViewportMapping(MatrixPos upperLeftCorner, int screenWidth, int screenHeight, int screenDpi);

        void SetViewportMapping(MatrixPos upperLeftCorner, int screenWidth, int screenHeight);

        /// <summary>
        /// Moves the model viewport to start at a cell; the base interface's overload takes left
        /// and top dimensions instead.
        /// </summary>
        void MoveModelViewport(MatrixPos upperLeftCorner);
    }
}
