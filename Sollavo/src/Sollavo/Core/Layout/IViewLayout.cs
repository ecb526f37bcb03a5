/*
 * Converts between model dimensions and device pixels on separate vertical, horizontal and font
 * scales, each with sub-pixel variants. It also lays out runs of row and column sizes into
 * positioned spans, moves the model viewport, resizes the device side and replaces scales or the
 * viewport mapping, with ViewLayoutChanged reporting changes to subscribers.
 */
using System;
using System.Collections.Generic;

namespace Sollavo.Core.Layout
{
    public interface IViewLayout
    {
        PixelScale VerticalScale { get; }
        PixelScale HorizontalScale { get; }
        IViewportMapping ViewportMapping { get; }

        event EventHandler<ViewLayoutChangedArgs> ViewLayoutChanged;

        /// <summary>
        /// Converts a whole point; the single-axis methods below convert one coordinate at a time.
        /// </summary>
        PointInt PositionToPixels(PointDimension point);

        /// <summary>
        /// Position methods convert a coordinate and size methods a length, so pick the pair that
        /// matches the value being converted.
        /// </summary>
        int VerticalPositionToPixels(Dimension position);
        int VerticalSizeToPixels(Dimension height);
        Dimension VerticalPixelsToSize(int heightInPixels);
        /// <summary>
        /// SubPixelsPerPixel relates these sub-pixel results to the whole-pixel ones.
        /// </summary>
        int VerticalSizeToSubPixels(Dimension height);
        Dimension VerticalSubPixelsToSize(int heightInSubPixels);
        /// <summary>
        /// Font conversions form their own set, separate from the vertical ones, even though both
        /// take heights.
        /// </summary>
        int FontPositionToPixels(Dimension position);
        int FontSizeToPixels(Dimension height);
        Dimension FontPixelsToSize(int heightInPixels);
        int FontSizeToSubPixels(Dimension height);
        Dimension FontSubPixelsToSize(int heightInSubPixels);
        int HorizontalPositionToPixels(Dimension position);
        int HorizontalSizeToPixels(Dimension width);
        Dimension HorizontalPixelsToSize(int widthInPixels);
        int HorizontalSizeToSubPixels(Dimension width);
        Dimension HorizontalSubPixelsToSize(int widthInSubPixels);

        /// <summary>
        /// Settable, so sub-pixel values taken before a change can differ from those taken after
        /// it.
        /// </summary>
        int SubPixelsPerPixel { get; set; }

        /// <summary>
        /// Turns a sequence of column sizes into positioned columns; each RowColDimension carries
        /// an id, a number and a size.
        /// </summary>
        IEnumerable<PositionedColumn> LayoutHorizontalSpans(IEnumerable<RowColDimension> lengths);

        /// <summary>
        /// Vertical counterpart of LayoutHorizontalSpans, producing positioned rows.
        /// </summary>
        IEnumerable<PositionedRow> LayoutVerticalSpans(IEnumerable<RowColDimension> lengths);

        /// <summary>
        /// Takes the model position of the viewport's left and top edges as two dimensions.
        /// </summary>
        void MoveModelViewport(Dimension left, Dimension top);

        void Resize(int width, int height);

        /// <param name="horizontalScale">pixels/dimension</param>
        void SetHorizontalScale(PixelScale horizontalScale);

        /// <param name="verticalScale">pixels/dimension</param>
        void SetVerticalScale(PixelScale verticalScale);

        /// <param name="verticalScale">pixels/dimension</param>
        /// <param name="horizontalScale">pixels/dimension</param>
        void SetScale(PixelScale verticalScale, PixelScale horizontalScale);

        /// <summary>
        /// Replaces the viewport mapping as a whole, the write side of the ViewportMapping
        /// property.
        /// </summary>
        void SetViewportMapping(IViewportMapping view);
    }
}
