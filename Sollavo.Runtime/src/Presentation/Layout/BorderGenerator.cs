/*
 * Turns a sheet's cell borders into LayedOutBorder rectangles in screen or print coordinates, each
 * carrying the border's style, colour and cell range. Either GetBorders overload first reads the
 * horizontal scale from ViewportMapping into _horizontalScale, which every later thickness, span
 * and gap computation reads. It then gathers visible borders as (range, border, side) tuples and
 * hands them to GenerateBorders. GenerateBorders picks a shape for each style: one strip for solid
 * lines, a run of clipped pieces for dashes, dots and screen hairlines, and two strips for double
 * lines. Each shape is first stretched by CreateBorderRectWithOverhang into the corners where
 * crossing borders meet. White overlay rectangles for the gaps inside double lines are computed
 * last and appended after all the borders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Sollavo.Core;
using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;

namespace Sollavo.Runtime.Presentation.Layout
{
    /// <summary>
    /// Keeps _horizontalScale between calls: each GetBorders call overwrites it, and every
    /// thickness, span and gap computed during that call reads the value it set.
    /// </summary>
    internal class BorderGenerator
    {
        /// <summary>
        /// Dash pattern of 8 size units drawn and 3 left empty, converted to pixels only when a
        /// dashed border is laid out.
        /// </summary>
        private readonly BorderOverlayInfo _dashInfo;
        /// <summary>
        /// Dot pattern of 3 size units drawn and 2 left empty.
        /// </summary>
        private readonly BorderOverlayInfo _dotInfo;
        /// <summary>
        /// Hair pattern of 1 size unit drawn and 1 left empty, used only for on-screen hairlines.
        /// </summary>
        private readonly BorderOverlayInfo _hairInfo;

        public BorderGenerator()
        {
            // The lambdas call the one-argument pixel helpers only when invoked, so they pick up
            // whatever _horizontalScale the current GetBorders call has set rather than a value
            // fixed at construction.
            _dashInfo = new BorderOverlayInfo(8, 3, v => VerticalBorderPixels(v), h => HorizontalBorderPixels(h));
            _dotInfo = new BorderOverlayInfo(3, 2, v => VerticalBorderPixels(v), h => HorizontalBorderPixels(h));
            _hairInfo = new BorderOverlayInfo(1, 1, v => VerticalBorderPixels(v), h => HorizontalBorderPixels(h));
        }

        /// <summary>
        /// Must be assigned before GetBorders runs; both overloads throw ArgumentNullException when
        /// it is null, except that the cell overload returns an empty sequence first when given no
        /// cells.
        /// </summary>
        public IViewportMapping ViewportMapping { get; set; }

        /// <summary>
        /// Set from ViewportMapping at the start of each GetBorders call; all four pixel helpers
        /// divide its Pixels by its Length, so it has to be set before any of them runs.
        /// </summary>
        private PixelScale _horizontalScale;

        /// <summary>
        /// One step of border size is a ninety-sixth of an inch; a border's integer Size is
        /// multiplied by this step to give its physical thickness before scaling to pixels.
        /// </summary>
        private static readonly Dimension BorderThicknessIncrement = Dimension.FromInches(0.010416666666666666);

        /// <summary>
        /// Converts a count of size steps to pixels: steps of 1/96 inch multiplied by the
        /// pixels-per-length ratio of _horizontalScale. For example, with a scale of 96 pixels per
        /// inch, size 3 gives 3 pixels. It is reached only through the BorderOverlayInfo getters
        /// for dash, dot and hair spacing, so no printing adjustment for the style applies here.
        /// </summary>
        private double VerticalBorderPixels(double size)
        {
            return BorderThicknessIncrement * size * _horizontalScale.Pixels / _horizontalScale.Length;
        }

        /// <summary>
        /// Uses the same formula on _horizontalScale as the vertical helper; it is reached through
        /// the horizontal getter of BorderOverlayInfo.
        /// </summary>
        private double HorizontalBorderPixels(double size)
        {
            return BorderThicknessIncrement * size * _horizontalScale.Pixels / _horizontalScale.Length;
        }

        /// <summary>
        /// Thickness of a Left or Right border line, passed through AdjustThicknessForStyle so
        /// printed dotted and hair borders come out thinner; GetBorderLocation and GetThickness
        /// choose it for vertical sides.
        /// </summary>
        private double VerticalBorderPixels(double size, CellBorderStyle style, bool forPrinting)
        {
            return AdjustThicknessForStyle(
                BorderThicknessIncrement * size * _horizontalScale.Pixels / _horizontalScale.Length, style, forPrinting);
        }

        /// <summary>
        /// Thickness of a Top or Bottom border line, with the same print adjustment for the style
        /// as the vertical variant.
        /// </summary>
        private double HorizontalBorderPixels(double size, CellBorderStyle style, bool forPrinting)
        {
            return AdjustThicknessForStyle(
                BorderThicknessIncrement * size * _horizontalScale.Pixels / _horizontalScale.Length, style, forPrinting);
        }

        private static double AdjustThicknessForStyle(double thickness, CellBorderStyle style, bool forPrinting)
        {
            //This is ugly but since a lot of the calculations are worked out in doubles, rather than integers
            //this is the easiest way currently to change them for the printers.
            if (forPrinting)
            {
                // On paper a ThinDot line is halved and a Hair line cut to a sixth, so a 3-pixel
                // thickness becomes 1.5 and 0.5 respectively. Screen output and every other style
                // keep the value unchanged.
                if (style == CellBorderStyle.ThinDot)
                {
                    thickness /= 2d;
                }
                else if (style == CellBorderStyle.Hair)
                {
                    thickness /= 6d;
                }
            }
            return thickness;
        }

        /// <summary>
        /// Builds the strip along one edge of cellLocation. Top and Left start from the rectangle's
        /// origin, Bottom moves down by its height, and Right moves across by its width. The strip
        /// runs the full length of that edge and is as thick as the border, centred on the edge
        /// line.
        /// </summary>
        private Rect GetBorderLocation(Rect cellLocation, CellBorderWithIndex border, bool forPrinting)
        {
            var left = cellLocation.X;
            var top = cellLocation.Y;

            if (border.Index == CellBorderIndex.Bottom)
                top += cellLocation.Height;
            else if (border.Index == CellBorderIndex.Right)
                left += cellLocation.Width;

            var thickness = border.IsHorizontal
                                ? HorizontalBorderPixels(border.Size, border.Border.Style, forPrinting)
                                : VerticalBorderPixels(border.Size, border.Border.Style, forPrinting);
            var width = border.IsHorizontal ? cellLocation.Width : thickness;
            var height = border.IsHorizontal ? thickness : cellLocation.Height;

            // Centring on the edge: for a cell at (10, 20) sized 50 by 15 with a 2-pixel Bottom
            // border, top becomes 35 and then 34, giving the strip (10, 34, 50, 2), which
            // straddles the edge by one pixel on each side.
            if (border.IsHorizontal)
            {
                top -= thickness / 2d;
            }
            else
            {
                left -= thickness / 2d;
            }
            return new Rect(left, top, width, height);
        }

        /// <summary>
        /// Lays out a border in the border's own colour. cellLocation is the rectangle whose edge
        /// GetBorderLocation picks, which in GenerateBorders is the overhang rectangle of the whole
        /// range.
        /// </summary>
        private LayedOutBorder CreateBorder(CellBorderWithIndex borderWithIndex, Rect cellLocation, bool forPrinting, MatrixRange cellRange)
        {
            return CreateBorder(borderWithIndex, cellLocation, borderWithIndex.Border.Color, forPrinting, cellRange);
        }

        /// <summary>
        /// Returns null for a None style instead of a rectangle. GenerateBorders never routes None
        /// borders here, and the dash code passes each piece rectangle as cellLocation so that the
        /// edge strip is cut to that piece's extent.
        /// </summary>
        private LayedOutBorder CreateBorder(CellBorderWithIndex borderWithIndex, Rect cellLocation, Color color, bool forPrinting, MatrixRange cellRange)
        {
            var border = borderWithIndex.Border;
            if (border.Style == CellBorderStyle.None)
                return null;
            var borderRect = GetBorderLocation(cellLocation, borderWithIndex, forPrinting);
            return new LayedOutBorder { Color = color, IsHorizontal = borderWithIndex.IsHorizontal, Style = border.Style, PrintLocation = borderRect, MatrixRange = cellRange };
        }

        /// <summary>
        /// Chooses the horizontal helper for Top and Bottom sides and the vertical one otherwise,
        /// including the print adjustment for the border's style.
        /// </summary>
        private double GetThickness(CellBorderIndex sideIndex, ICellBorder border, bool forPrinting)
        {
            return
                sideIndex == CellBorderIndex.Top || sideIndex == CellBorderIndex.Bottom
                    ? HorizontalBorderPixels(border.Size, border.Style, forPrinting)
                    : VerticalBorderPixels(border.Size, border.Style, forPrinting);
        }

        /// <summary>
        /// Returns the thickest border in visibleBorders that matches any of the four (position,
        /// side) pairs; a pair matches when the side agrees and pos.IsInRange accepts the border's
        /// range. The appended 0 keeps Max from throwing on an empty selection, so a corner with no
        /// crossing border yields zero and adds no overhang.
        /// </summary>
        private double GetThickness(IEnumerable<Tuple<Tuple<MatrixRange, ICellBorder>, CellBorderIndex>> visibleBorders,
                                    bool forPrinting,
                                    MatrixPos pos1, CellBorderIndex sideIndex1,
                                    MatrixPos pos2, CellBorderIndex sideIndex2,
                                    MatrixPos pos3, CellBorderIndex sideIndex3,
                                    MatrixPos pos4, CellBorderIndex sideIndex4)
        {
            return visibleBorders.Where(b => (b.Item2 == sideIndex1 && pos1.IsInRange(b.Item1.Item1)) ||
                                             (b.Item2 == sideIndex2 && pos2.IsInRange(b.Item1.Item1)) ||
                                             (b.Item2 == sideIndex3 && pos3.IsInRange(b.Item1.Item1)) ||
                                             (b.Item2 == sideIndex4 && pos4.IsInRange(b.Item1.Item1)))
                                 .Select(border => GetThickness(border.Item2, border.Item1.Item2, forPrinting))
                                 .Concat(new double[] { 0 }).Max();
        }


        // If the cell should overhang adjoining borders,
        // this function will return a Rect for the cell representing the size of that overhang,
        // otherwise, it will return the cell's basic Rect.
        private Rect CreateBorderRectWithOverhang(SheetLayout sheet, Tuple<MatrixRange, ICellBorder> border,
                                                  CellBorderIndex borderIndex, bool forPrinting,
                                                  List<Tuple<Tuple<MatrixRange, ICellBorder>, CellBorderIndex>> visibleBorders)
        {
            // Starts from the range's rectangle in screen or print coordinates, both of which are
            // computed although only one is used, and stretches it along the border's own axis.
            // For a Left or Right border the top and bottom grow by half the thickest crossing
            // border found at that corner. For Top or Bottom the left and right grow in the same
            // way, so the strip covers half of the perpendicular line and corners meet without
            // notches.
            var range = border.Item1;
            var screenRangeLocation = sheet.MatrixRangeToScreenLocation(range).ToRect();
            var printRangeLocation = sheet.MatrixRangeToPrintLocation(range).ToRect();
            var location = forPrinting ? printRangeLocation : screenRangeLocation;

            // These are the positions checked at the range's four corners, taken from Cell1,
            // Cell2, the last of TopRowCells, the first of BottomRowCells and their neighbours.
            // Each corner query pairs them with the side that would cross the border at that
            // corner.
            var cell1 = range.Cell1;
            var topRow = range.TopRowCells.Last();
            var bottomRow = range.BottomRowCells.First();
            var cell2 = range.Cell2;
            var topLeftCell = cell1.AboveLeft;
            var topCell = cell1.Above;
            var topRightCell = topRow.Above;
            var topRightCell2 = topRow.AboveRight;
            var toLeft = cell1.ToLeft;
            var toLeftBottom = bottomRow.ToLeft;
            var toRight = topRow.ToRight;
            var toRight2 = cell2.ToRight;
            var bottomLeftCell = bottomRow.BelowLeft;
            var bottomCell = bottomRow.Below;
            var bottomRightCell = cell2.Below;
            var bottomRightCell2 = cell2.BelowRight;

            switch (borderIndex)
            {
                case CellBorderIndex.Left:
                    // At the top end of a Left border, the crossing lines are the range's own Top
                    // side, the Bottom sides of Above and AboveLeft, and the Top side of ToLeft.
                    // Example: if the thickest of these is 4 pixels, the rectangle starts 2 pixels
                    // higher and is 2 pixels taller.
                    var topThickness = GetThickness(visibleBorders, forPrinting,
                                                    cell1, CellBorderIndex.Top,
                                                    topCell, CellBorderIndex.Bottom,
                                                    topLeftCell, CellBorderIndex.Bottom,
                                                    toLeft, CellBorderIndex.Top) * 0.5d;
                    // Moving Y up and growing Height by the same amount keeps the bottom edge
                    // where it was while extending the top.
                    location.Y -= topThickness;
                    location.Height += topThickness;

                    // At the bottom end only Height grows, so the rectangle extends downward by
                    // half the thickest horizontal line at the bottom-left corner.
                    var bottomThickness = GetThickness(visibleBorders, forPrinting,
                                                       bottomRow, CellBorderIndex.Bottom,
                                                       bottomCell, CellBorderIndex.Top,
                                                       bottomLeftCell, CellBorderIndex.Top,
                                                       toLeftBottom, CellBorderIndex.Bottom) * 0.5d;
                    location.Height += bottomThickness;
                    break;
                case CellBorderIndex.Right:
                    // For a Right border the same corner test runs at the right edge, using the
                    // positions around topRow for the top corner and around cell2 for the bottom
                    // corner.
                    var topThicknessRight = GetThickness(visibleBorders, forPrinting,
                                                         topRow, CellBorderIndex.Top,
                                                         topRightCell, CellBorderIndex.Bottom,
                                                         topRightCell2, CellBorderIndex.Bottom,
                                                         toRight, CellBorderIndex.Top) * 0.5d;
                    // The top end is extended upward with the bottom kept fixed, as for a Left
                    // border.
                    location.Y -= topThicknessRight;
                    location.Height += topThicknessRight;

                    // The bottom end only adds height, by half the thickest horizontal line
                    // meeting the bottom-right corner.
                    var bottomThicknessRight = GetThickness(visibleBorders, forPrinting,
                                                            cell2, CellBorderIndex.Bottom,
                                                            bottomRightCell, CellBorderIndex.Top,
                                                            bottomRightCell2, CellBorderIndex.Top,
                                                            toRight2, CellBorderIndex.Bottom) * 0.5d;
                    location.Height += bottomThicknessRight;
                    break;
                case CellBorderIndex.Top:
                    // For a Top border the crossing lines are vertical: the Left sides of cell1
                    // and Above, and the Right sides of AboveLeft and ToLeft. Half the thickest of
                    // these widens the rectangle to the left.
                    var leftThickness = GetThickness(visibleBorders, forPrinting,
                                                     cell1, CellBorderIndex.Left,
                                                     topCell, CellBorderIndex.Left,
                                                     topLeftCell, CellBorderIndex.Right,
                                                     toLeft, CellBorderIndex.Right) * 0.5d;
                    location.X -= leftThickness;
                    location.Width += leftThickness;

                    // The right end only adds width, by half the thickest vertical line at the
                    // top-right corner.
                    var rightThickness = GetThickness(visibleBorders, forPrinting,
                                                      topRow, CellBorderIndex.Right,
                                                      topRightCell, CellBorderIndex.Right,
                                                      topRightCell2, CellBorderIndex.Left,
                                                      toRight, CellBorderIndex.Left) * 0.5d;
                    location.Width += rightThickness;
                    break;
                case CellBorderIndex.Bottom:
                    // A Bottom border runs the same test around bottomRow at its left end and
                    // around cell2 at its right end.
                    var leftThicknessBottom = GetThickness(visibleBorders, forPrinting,
                                                           bottomRow, CellBorderIndex.Left,
                                                           bottomCell, CellBorderIndex.Left,
                                                           bottomLeftCell, CellBorderIndex.Right,
                                                           toLeftBottom, CellBorderIndex.Right) * 0.5d;
                    location.X -= leftThicknessBottom;
                    location.Width += leftThicknessBottom;

                    var rightThicknessBottom = GetThickness(visibleBorders, forPrinting,
                                                            cell2, CellBorderIndex.Right,
                                                            bottomRightCell, CellBorderIndex.Right,
                                                            bottomRightCell2, CellBorderIndex.Left,
                                                            toRight2, CellBorderIndex.Left) * 0.5d;
                    location.Width += rightThicknessBottom;
                    break;
                // Any value outside the four named sides is rejected with an exception.
                default:
                    throw new ArgumentOutOfRangeException("borderIndex");
            }

            return location;
        }

        /// <summary>
        /// Each visible border adds zero, one or several rectangles depending on its style. Styles
        /// without a case here, None included, add nothing. Double borders are also kept as pairs
        /// in doubleBorders so that their inner gaps can be covered afterwards.
        /// </summary>
        private IEnumerable<LayedOutBorder> GenerateBorders(SheetLayout sheet,
                                                            List<Tuple<Tuple<MatrixRange, ICellBorder>, CellBorderIndex>> visibleBorders,
                                                            bool forPrinting)
        {
            var layedOutBorders = new List<LayedOutBorder>();
            var doubleBorders = new List<Tuple<LayedOutBorder, LayedOutBorder>>();
            foreach (var border in visibleBorders)
            {
                var style = border.Item1.Item2.Style;
                switch (style)
                {
                    case CellBorderStyle.Double:
                        // Both halves of a double line go into the output, and the pair is
                        // remembered for GenerateOverlays.
                        var borders = CreateDoubleBorder(border, sheet, forPrinting, visibleBorders);
                        doubleBorders.Add(borders);
                        layedOutBorders.Add(borders.Item1);
                        layedOutBorders.Add(borders.Item2);
                        break;
                    case CellBorderStyle.Hair:
                        // On paper a hairline is drawn as one continuous strip, thinned to a sixth
                        // by AdjustThicknessForStyle. On screen it becomes a one-on, one-off
                        // pattern taken from _hairInfo.
                        if( forPrinting ) {
                            var rect = CreateBorderRectWithOverhang(sheet, border.Item1, border.Item2, forPrinting, visibleBorders);
                            var layedOutBorder = CreateBorder(new CellBorderWithIndex(border.Item1.Item2, border.Item2), rect, forPrinting, border.Item1.Item1);
                            layedOutBorders.Add(layedOutBorder);
                        } else {
                            layedOutBorders.AddRange(CreateHairBorder(border, sheet, forPrinting, visibleBorders));
                        }
                        break;
                    case CellBorderStyle.ThinDash:
                    case CellBorderStyle.MediumDash:
                        // Thin and medium dashes share one pattern; they differ only in the
                        // thickness that their Size gives.
                        layedOutBorders.AddRange(CreateDashedBorder(border, sheet, forPrinting, visibleBorders));
                        break;
                    case CellBorderStyle.ThinDot:
                        layedOutBorders.AddRange(CreateDotBorder(border, sheet, forPrinting, visibleBorders));
                        break;
                    case CellBorderStyle.ThinSolid:
                    case CellBorderStyle.MediumSolid:
                    case CellBorderStyle.ThickSolid:
                        // Solid styles become a single strip, taken from the chosen edge of the
                        // overhang rectangle so that it reaches into the corners.
                        var border1 = CreateBorderRectWithOverhang(sheet, border.Item1, border.Item2, forPrinting, visibleBorders);
                        var layedOutBorder1 = CreateBorder(new CellBorderWithIndex(border.Item1.Item2, border.Item2), border1, forPrinting, border.Item1.Item1);
                        layedOutBorders.Add(layedOutBorder1);
                        break;
                }
            }
            // In the returned sequence, overlays come after every real border. The full list is
            // passed in so that each overlay can be clipped against the perpendicular lines of any
            // border, not only double ones.
            return layedOutBorders.Concat(GenerateOverlays(layedOutBorders, doubleBorders));
        }

        /// <summary>
        /// Each double border's gap is the rectangle between its two lines. For horizontal borders
        /// it runs from the bottom-left of the first line to the top-right of the second; for
        /// vertical borders, from the top-right of the first to the bottom-left of the second.
        /// Example: lines spanning y 97–99 and 101–103 give a gap spanning y 99–101 across the full
        /// width. The gap keeps the first line's cell range.
        /// </summary>
        private List<LayedOutBorder> GenerateOverlays(List<LayedOutBorder> layedOutBorders, List<Tuple<LayedOutBorder, LayedOutBorder>> doubleBorders)
        {
            var whiteSpaces = new List<Tuple<Rect, MatrixRange>>();
            foreach (var doubleBorder in doubleBorders)
            {
                var whiteSpace = doubleBorder.Item1.IsHorizontal
                                     ? new Rect(doubleBorder.Item1.PrintLocation.BottomLeft, doubleBorder.Item2.PrintLocation.TopRight)
                                     : new Rect(doubleBorder.Item1.PrintLocation.TopRight, doubleBorder.Item2.PrintLocation.BottomLeft);
                whiteSpaces.Add(new Tuple<Rect, MatrixRange>(whiteSpace, doubleBorder.Item1.MatrixRange));
            }
            return WhiteSpaceToLayedOutBorders(whiteSpaces, layedOutBorders);
        }

        /// <summary>
        /// Turns each gap into a white ThinSolid border, first trimming its ends so it does not
        /// paint over perpendicular borders it touches.
        /// </summary>
        private List<LayedOutBorder> WhiteSpaceToLayedOutBorders(List<Tuple<Rect, MatrixRange>> whiteSpaces, List<LayedOutBorder> layedOutBorders)
        {
            var newLayedOutBorders = new List<LayedOutBorder>();
            // Sorting by top and then by left fixes the order of the output overlays; the
            // neighbour tests below search whole lists and do not depend on this order.
            whiteSpaces = whiteSpaces.OrderBy(w => w.Item1.Top).ThenBy(x => x.Item1.Left).ToList();
            var horizontalLayeOutBorders = layedOutBorders.Where(b => b.IsHorizontal).ToList();
            var verticalLayoutBorders = layedOutBorders.Where(b => !b.IsHorizontal).ToList();
            var horizontalWhiteSpaces = whiteSpaces.Where(w => w.Item1.Width > w.Item1.Height).ToList();
            // A gap counts as horizontal only when it is wider than tall, so a square gap is
            // treated as vertical, matching the test in the loop.
            var verticalWhiteSpaces = whiteSpaces.Where(w => w.Item1.Height >= w.Item1.Width).ToList();
            foreach (var whiteSpace in whiteSpaces)
            {
                var clippedWhiteSpace = whiteSpace;
                // An end is trimmed only when no other horizontal gap on the same top line reaches
                // it. Where two double lines continue into each other, the white therefore stays
                // unbroken across the join.
                if (clippedWhiteSpace.Item1.Width > clippedWhiteSpace.Item1.Height)
                {
                    //black line going top to bottom on the left
                    if (!horizontalWhiteSpaces.Any(w => w.Item1.Top == whiteSpace.Item1.Top &&
                                                       w.Item1.Left < whiteSpace.Item1.Left &&
                                                       w.Item1.Right >= whiteSpace.Item1.Left))
                    {
                        // First the left end moves inward by one unit. Then any vertical border
                        // covering the new left edge over the gap's full height pushes that edge
                        // to the border's right side. Example: a gap starting at x 10 becomes 11,
                        // and a vertical border spanning x 9–12 moves it to 12.
                        clippedWhiteSpace =
                            new Tuple<Rect, MatrixRange>(
                                new Rect(new Point(clippedWhiteSpace.Item1.Left + 1,
                                                   clippedWhiteSpace.Item1.Top),
                                         clippedWhiteSpace.Item1.BottomRight), clippedWhiteSpace.Item2);
                        // ToList fixes the candidate borders before clippedWhiteSpace is replaced
                        // inside the loop, so every candidate is tested against the edge as it
                        // stood after the one-unit trim.
                        foreach (var border in verticalLayoutBorders.Where(b => b.PrintLocation.Left <= clippedWhiteSpace.Item1.Left &&
                                                                      b.PrintLocation.Right >= clippedWhiteSpace.Item1.Left &&
                                                                      b.PrintLocation.Top <= clippedWhiteSpace.Item1.Top &&
                                                                      b.PrintLocation.Bottom >= clippedWhiteSpace.Item1.Bottom)
                                                              .ToList())
                        {
                            if (border.PrintLocation.Right > clippedWhiteSpace.Item1.Left)
                            {
                                clippedWhiteSpace = new Tuple<Rect, MatrixRange>(
                                    new Rect(new Point(border.PrintLocation.Right,
                                                        clippedWhiteSpace.Item1.Top),
                                             clippedWhiteSpace.Item1.BottomRight), 
                                    clippedWhiteSpace.Item2);
                            }
                        }
                    }

                    //black line going top to bottom on the right
                    if (!horizontalWhiteSpaces.Any(w => w.Item1.Top == whiteSpace.Item1.Top &&
                                                       w.Item1.Left <= whiteSpace.Item1.Right &&
                                                       w.Item1.Right > whiteSpace.Item1.Right))
                    {

                        // The right end mirrors the left: it moves in by one unit, then back to
                        // the left side of any vertical border that covers the right edge over the
                        // gap's full height.
                        clippedWhiteSpace = new Tuple<Rect, MatrixRange>(
                            new Rect(clippedWhiteSpace.Item1.TopLeft,
                                     new Point(clippedWhiteSpace.Item1.Right - 1,
                                               clippedWhiteSpace.Item1.Bottom)), clippedWhiteSpace.Item2);
                        foreach (var border in verticalLayoutBorders.Where(b => b.PrintLocation.Right >= clippedWhiteSpace.Item1.Right &&
                                                                      b.PrintLocation.Left <= clippedWhiteSpace.Item1.Right &&
                                                                      b.PrintLocation.Top <= clippedWhiteSpace.Item1.Top &&
                                                                      b.PrintLocation.Bottom >= clippedWhiteSpace.Item1.Bottom)
                                                              .ToList())
                        {
                            if (border.PrintLocation.Left < clippedWhiteSpace.Item1.Right)
                            {
                                clippedWhiteSpace = new Tuple<Rect, MatrixRange>(
                                    new Rect(clippedWhiteSpace.Item1.TopLeft,
                                             new Point(border.PrintLocation.Left,
                                                       clippedWhiteSpace.Item1.Bottom)), clippedWhiteSpace.Item2);
                            }
                        }
                    }
                }
                else
                {
                    //black line going left to right at on the top

                    if (!verticalWhiteSpaces.Any(w => w.Item1.Left == whiteSpace.Item1.Left &&
                                                      w.Item1.Top < whiteSpace.Item1.Top &&
                                                      w.Item1.Bottom >= whiteSpace.Item1.Top))
                    {
                        // Vertical gaps get the same treatment at their top and bottom ends,
                        // checked against horizontal borders. Here the top moves down one unit,
                        // then moves below any horizontal border that spans the gap's full width
                        // across that edge and whose bottom lies below the gap's original top.
                        clippedWhiteSpace = new Tuple<Rect, MatrixRange>(
                            new Rect(new Point(clippedWhiteSpace.Item1.Left,
                                               clippedWhiteSpace.Item1.Top + 1),
                                     clippedWhiteSpace.Item1.BottomRight), clippedWhiteSpace.Item2);
                        foreach (var border in horizontalLayeOutBorders.Where(b => b.PrintLocation.Top <= clippedWhiteSpace.Item1.Top &&
                                                                        b.PrintLocation.Bottom >= clippedWhiteSpace.Item1.Top &&
                                                                        b.PrintLocation.Left <= clippedWhiteSpace.Item1.Left &&
                                                                        b.PrintLocation.Right >= clippedWhiteSpace.Item1.Right)
                                                                .ToList())
                        {
                            if (border.PrintLocation.Bottom > whiteSpace.Item1.Top)
                            {
                                clippedWhiteSpace = new Tuple<Rect, MatrixRange>(
                                    new Rect(new Point(clippedWhiteSpace.Item1.Left,
                                                       border.PrintLocation.Bottom),
                                             clippedWhiteSpace.Item1.BottomRight), clippedWhiteSpace.Item2);
                            }
                        }
                    }
                    //black line going left to right at on the bottom

                    if (!verticalWhiteSpaces.Any(w => w.Item1.Left == whiteSpace.Item1.Left &&
                                                      w.Item1.Top <= whiteSpace.Item1.Bottom &&
                                                      w.Item1.Bottom > whiteSpace.Item1.Bottom))
                    {
                        // The bottom end moves up one unit, then stops at the top of any
                        // horizontal border spanning the full width across that edge whose top
                        // lies above the gap's original bottom.
                        clippedWhiteSpace = new Tuple<Rect, MatrixRange>(
                            new Rect(clippedWhiteSpace.Item1.TopLeft,
                                     new Point(clippedWhiteSpace.Item1.Right,
                                               clippedWhiteSpace.Item1.Bottom - 1)), clippedWhiteSpace.Item2);
                        foreach (var border in horizontalLayeOutBorders.Where(b => b.PrintLocation.Bottom >= clippedWhiteSpace.Item1.Bottom &&
                                                                        b.PrintLocation.Top <= clippedWhiteSpace.Item1.Bottom &&
                                                                        b.PrintLocation.Left <= clippedWhiteSpace.Item1.Left &&
                                                                        b.PrintLocation.Right >= clippedWhiteSpace.Item1.Right)
                                                                .ToList())
                        {
                            if (border.PrintLocation.Top < whiteSpace.Item1.Bottom)
                            {
                                clippedWhiteSpace = new Tuple<Rect, MatrixRange>(
                                    new Rect(clippedWhiteSpace.Item1.TopLeft,
                                             new Point(clippedWhiteSpace.Item1.Right,
                                                       border.PrintLocation.Top)), clippedWhiteSpace.Item2);
                            }
                        }
                    }
                }

                // Every gap yields exactly one white border, trimmed or not. IsHorizontal is
                // recomputed from the trimmed shape, so trimming can change which way the overlay
                // counts.
                newLayedOutBorders.Add(new LayedOutBorder
                {
                    MatrixRange = clippedWhiteSpace.Item2,
                    PrintLocation = clippedWhiteSpace.Item1,

                    IsHorizontal = clippedWhiteSpace.Item1.Width > clippedWhiteSpace.Item1.Height,
                    Style = CellBorderStyle.ThinSolid,
                    Color = Color.White
                });
            }
            return newLayedOutBorders;
        }

        /// <summary>
        /// Lays out every border stored on the sheet whose range touches at least one visible row
        /// and at least one visible column. Unlike the cell overload, it never merges adjacent
        /// borders.
        /// </summary>
        public IEnumerable<LayedOutBorder> GetBorders(SheetLayout sheet, bool forPrinting)
        {
            if (ViewportMapping == null)
                throw new ArgumentNullException("ViewportMapping has not been set.");
            // The scale is read before any border work, because all the pixel helpers depend on
            // it.
            _horizontalScale = ViewportMapping.GetHorizontalScale();
            // Each stored border is tagged with its side. The sides are concatenated in Top, Left,
            // Bottom, Right order, and GenerateBorders processes and outputs them in that order.
            var horizontalAndVerticalBorders =
                sheet.Sheet.TopBorders.Select(b => new Tuple<Tuple<MatrixRange, ICellBorder>, CellBorderIndex>(b, CellBorderIndex.Top))
                     .Concat(sheet.Sheet.LeftBorders.Select(b => new Tuple<Tuple<MatrixRange, ICellBorder>, CellBorderIndex>(b, CellBorderIndex.Left)))
                     .Concat(sheet.Sheet.BottomBorders.Select(b => new Tuple<Tuple<MatrixRange, ICellBorder>, CellBorderIndex>(b, CellBorderIndex.Bottom)))
                     .Concat(sheet.Sheet.RightBorders.Select(b => new Tuple<Tuple<MatrixRange, ICellBorder>, CellBorderIndex>(b, CellBorderIndex.Right)));
            var visibleRows =
                sheet.VisiblePositionedRows().Where(b => b.IsVisible).Select(r => r.RowNumber);
            var visibleCols =
                sheet.VisiblePositionedCols().Where(b => b.IsVisible).Select(r => r.ColumnNumber);
            // The row and column tests are independent. A range is kept when some visible row lies
            // between Row1 and Row2 and some visible column lies between Column1 and Column2.
            // Example: a range over rows 5–8 is kept if row 7 is visible, even when rows 5, 6 and
            // 8 are hidden.
            var visibleBorders =
                horizontalAndVerticalBorders.Where(
                    b =>
                    visibleRows.Any(r => b.Item1.Item1.Row1 <= r && b.Item1.Item1.Row2 >= r) &&
                    visibleCols.Any(c => b.Item1.Item1.Column1 <= c && b.Item1.Item1.Column2 >= c)).ToList();
            return GenerateBorders(sheet, visibleBorders, forPrinting);
        }

        /// <summary>
        /// Lays out the borders of the given cells, read from each cell's format and tagged with
        /// the cell's range. An empty cell list returns an empty sequence before ViewportMapping is
        /// checked.
        /// </summary>
        public IEnumerable<LayedOutBorder> GetBorders(SheetLayout sheet, IEnumerable<LayedOutMatrixCell> visiblePositionedCells, bool forPrinting)
        {
            var visibleCells = visiblePositionedCells.ToList();
            if (!visibleCells.Any())
            {
                //no borders to generate.
                return Enumerable.Empty<LayedOutBorder>();
            }
            if (ViewportMapping == null)
                throw new ArgumentNullException("ViewportMapping has not been set.");
            _horizontalScale = ViewportMapping.GetHorizontalScale();
            var visibleBorders = new List<Tuple<Tuple<MatrixRange, ICellBorder>, CellBorderIndex>>();
            // Only sides whose style is not None are taken, so a cell with no such side adds
            // nothing.
            foreach (var cell in visibleCells)
            {
                var borders = GetValidBorders(cell.CellPresentation.CellFormat).ToArray();
                if (!borders.Any())
                {
                    continue;
                }
                visibleBorders.AddRange(borders.Select(border => new Tuple<Tuple<MatrixRange, ICellBorder>, CellBorderIndex>(new Tuple<MatrixRange, ICellBorder>(cell.Range, border.Border), border.Index)));
            }

            // On screen, runs of matching adjacent borders are merged so that each run is laid out
            // as one piece; printed borders stay one per cell.
            if (!forPrinting) {
                visibleBorders = ConsolidateBorders(visibleBorders);
            }

            return GenerateBorders(sheet, visibleBorders, forPrinting);
        }

        /// <summary>
        /// Merges borders on the same side and the same line into longer runs. Borders are grouped
        /// by side, then by the column (Left, Right) or row (Top, Bottom) they lie on, and sorted
        /// along that line. They are joined while each next border starts right after the previous
        /// one ends and has the same style and colour. Size is not compared, and a merged run
        /// carries its last member's border object.
        /// </summary>
        private List<Tuple<Tuple<MatrixRange, ICellBorder>, CellBorderIndex>> ConsolidateBorders(
            List<Tuple<Tuple<MatrixRange, ICellBorder>, CellBorderIndex>> visibleBorders) {
            var result = new List<Tuple<Tuple<MatrixRange, ICellBorder>, CellBorderIndex>>();
            foreach (var border in visibleBorders.GroupBy(b => b.Item2)) {
                switch (border.Key) {
                    case CellBorderIndex.Left:
                        // Left borders lie on Column1. Example: left borders at rows 3, 4 and 6 of
                        // column 2 with equal style and colour become a run over rows 3–4 and a
                        // single border at row 6.
                        foreach (var group in border.GroupBy(b => b.Item1.Item1.Column1)) {
                            var orderedGroup =
                                group.OrderBy(
                                    b => b.Item1.Item1.Row1)
                                    .ToList();
                            Tuple<Tuple<MatrixRange, ICellBorder>, CellBorderIndex> combinedBorder = null;
                            for (var i = 0; i < orderedGroup.Count; i++) {
                                var currentBorder = orderedGroup[i];
                                if (combinedBorder == null) {
                                    combinedBorder = currentBorder;
                                } else if (combinedBorder.Item1.Item1.Row2 !=
                                           currentBorder.Item1.Item1.Row1 - 1 ||
                                           combinedBorder.Item1.Item2.Style !=
                                           currentBorder.Item1.Item2.Style ||
                                           combinedBorder.Item1.Item2.Color !=
                                           currentBorder.Item1.Item2.Color) {
                                    // This branch is reached when the rows break, which includes
                                    // overlapping or repeated rows, or when the style or colour
                                    // changes. The finished run is emitted and a new one begins,
                                    // so two entries with the same Row1 stay separate.
                                    result.Add(combinedBorder);
                                    combinedBorder = currentBorder;
                                } else {
                                    // Extends the run from its first cell down to the current
                                    // border's last row, on the same column.
                                    combinedBorder =
                                        new Tuple
                                            <Tuple<MatrixRange, ICellBorder>,
                                            CellBorderIndex>(
                                            new Tuple
                                                <MatrixRange, ICellBorder>(
                                                new MatrixRange(
                                                    combinedBorder.Item1.Item1.Cell1,
                                                    new MatrixPos(
                                                        currentBorder.Item1.Item1.Row2,
                                                        currentBorder.Item1.Item1.Column1)),
                                                currentBorder.Item1.Item2),
                                            currentBorder.Item2);
                                }
                            }
                            // The last open run is emitted after the loop. Groups from GroupBy are
                            // never empty, so it is never null here.
                            result.Add(combinedBorder);
                        }
                        break;
                    case CellBorderIndex.Right:
                        // Right borders lie on Column2, and each run ends at Column2 so the merged
                        // range keeps its right edge in place.
                        foreach (var group in border.GroupBy(b => b.Item1.Item1.Column2)) {
                            var orderedGroup =
                                group.OrderBy(
                                    b => b.Item1.Item1.Row1)
                                    .ToList();
                            Tuple<Tuple<MatrixRange, ICellBorder>, CellBorderIndex> combinedBorder = null;
                            for (var i = 0; i < orderedGroup.Count; i++) {
                                var currentBorder = orderedGroup[i];
                                if (combinedBorder == null) {
                                    combinedBorder = currentBorder;
                                } else if (combinedBorder.Item1.Item1.Row2 !=
                                           currentBorder.Item1.Item1.Row1 - 1 ||
                                           combinedBorder.Item1.Item2.Style !=
                                           currentBorder.Item1.Item2.Style ||
                                           combinedBorder.Item1.Item2.Color !=
                                           currentBorder.Item1.Item2.Color) {
                                    result.Add(combinedBorder);
                                    combinedBorder = currentBorder;
                                } else {
                                    combinedBorder =
                                        new Tuple
                                            <Tuple<MatrixRange, ICellBorder>,
                                            CellBorderIndex>(
                                            new Tuple
                                                <MatrixRange, ICellBorder>(
                                                new MatrixRange(
                                                    combinedBorder.Item1.Item1.Cell1,
                                                    new MatrixPos(
                                                        currentBorder.Item1.Item1.Row2,
                                                        currentBorder.Item1.Item1.Column2)),
                                                currentBorder.Item1.Item2),
                                            currentBorder.Item2);
                                }
                            }
                            result.Add(combinedBorder);
                        }
                        break;
                    case CellBorderIndex.Top:
                        // Top borders lie on Row1 and are joined along columns; each run ends at
                        // Row1 and the current border's Column2.
                        foreach (var group in border.GroupBy(b => b.Item1.Item1.Row1)) {
                            var orderedGroup =
                                group.OrderBy(
                                    b => b.Item1.Item1.Column1)
                                    .ToList();
                            Tuple<Tuple<MatrixRange, ICellBorder>, CellBorderIndex> combinedBorder = null;
                            for (var i = 0; i < orderedGroup.Count; i++) {
                                var currentBorder = orderedGroup[i];
                                if (combinedBorder == null) {
                                    combinedBorder = currentBorder;
                                } else if (combinedBorder.Item1.Item1.Column2 !=
                                           currentBorder.Item1.Item1.Column1 - 1 ||
                                           combinedBorder.Item1.Item2.Style !=
                                           currentBorder.Item1.Item2.Style ||
                                           combinedBorder.Item1.Item2.Color !=
                                           currentBorder.Item1.Item2.Color) {
                                    result.Add(combinedBorder);
                                    combinedBorder = currentBorder;
                                } else {
                                    combinedBorder =
                                        new Tuple
                                            <Tuple<MatrixRange, ICellBorder>,
                                            CellBorderIndex>(
                                            new Tuple
                                                <MatrixRange, ICellBorder>(
                                                new MatrixRange(
                                                    combinedBorder.Item1.Item1.Cell1,
                                                    new MatrixPos(
                                                        currentBorder.Item1.Item1.Row1,
                                                        currentBorder.Item1.Item1.Column2)),
                                                currentBorder.Item1.Item2),
                                            currentBorder.Item2);
                                }
                            }
                            result.Add(combinedBorder);
                        }
                        break;
                    case CellBorderIndex.Bottom:
                        // Bottom borders lie on Row2; each run ends at Row2 and the current
                        // border's Column2, which keeps the bottom edge in place.
                        foreach (var group in border.GroupBy(b => b.Item1.Item1.Row2)) {
                            var orderedGroup =
                                group.OrderBy(
                                    b => b.Item1.Item1.Column1)
                                    .ToList();
                            Tuple<Tuple<MatrixRange, ICellBorder>, CellBorderIndex> combinedBorder = null;
                            for (var i = 0; i < orderedGroup.Count; i++) {
                                var currentBorder = orderedGroup[i];
                                if (combinedBorder == null) {
                                    combinedBorder = currentBorder;
                                } else if (combinedBorder.Item1.Item1.Column2 !=
                                           currentBorder.Item1.Item1.Column1 - 1 ||
                                           combinedBorder.Item1.Item2.Style !=
                                           currentBorder.Item1.Item2.Style ||
                                           combinedBorder.Item1.Item2.Color !=
                                           currentBorder.Item1.Item2.Color) {
                                    result.Add(combinedBorder);
                                    combinedBorder = currentBorder;
                                } else {
                                    combinedBorder =
                                        new Tuple
                                            <Tuple<MatrixRange, ICellBorder>,
                                            CellBorderIndex>(
                                            new Tuple
                                                <MatrixRange, ICellBorder>(
                                                new MatrixRange(
                                                    combinedBorder.Item1.Item1.Cell1,
                                                    new MatrixPos(
                                                        currentBorder.Item1.Item1.Row2,
                                                        currentBorder.Item1.Item1.Column2)),
                                                currentBorder.Item1.Item2),
                                            currentBorder.Item2);
                                }
                            }
                            result.Add(combinedBorder);
                        }
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            return result;
        }

        /// <summary>
        /// Values start at 1, so the default value 0 names no side.
        /// </summary>
        private enum CellBorderIndex
        {
            Left = 1,
            Right = 2,
            Top = 3,
            Bottom = 4
        }

        /// <summary>
        /// Pairs a border with its side. IsHorizontal is fixed at construction, and Size reads
        /// straight through to the border.
        /// </summary>
        private class CellBorderWithIndex
        {
            public CellBorderWithIndex(ICellBorder border, CellBorderIndex index)
            {
                Index = index;
                Border = border;
                IsHorizontal = IsBorderHorizontal(index);
            }

            public CellBorderIndex Index { get; private set; }
            public ICellBorder Border { get; private set; }
            public bool IsHorizontal { get; private set; }
            public int Size { get { return Border.Size; } }
        }

        /// <summary>
        /// Yields lazily in Left, Right, Top, Bottom order, skipping sides whose style is None.
        /// </summary>
        private static IEnumerable<CellBorderWithIndex> GetValidBorders(ICellFormat format)
        {
            if (format.LeftBorder.Style != CellBorderStyle.None)
            {
                yield return new CellBorderWithIndex(format.LeftBorder, CellBorderIndex.Left);
            }
            if (format.RightBorder.Style != CellBorderStyle.None)
            {
                yield return new CellBorderWithIndex(format.RightBorder, CellBorderIndex.Right);
            }
            if (format.TopBorder.Style != CellBorderStyle.None)
            {
                yield return new CellBorderWithIndex(format.TopBorder, CellBorderIndex.Top);
            }
            if (format.BottomBorder.Style != CellBorderStyle.None)
            {
                yield return new CellBorderWithIndex(format.BottomBorder, CellBorderIndex.Bottom);
            }
        }

        private static bool IsBorderHorizontal(CellBorderIndex index)
        {
            return index == CellBorderIndex.Top || index == CellBorderIndex.Bottom;
        }

        private Tuple<LayedOutBorder, LayedOutBorder> CreateDoubleBorder(
            Tuple<Tuple<MatrixRange, ICellBorder>, CellBorderIndex> border,
            SheetLayout sheet,
            bool forPrinting,
            List<Tuple<Tuple<MatrixRange, ICellBorder>, CellBorderIndex>> visibleBorders)
        {
            var borderLocation = CreateBorderRectWithOverhang(sheet, border.Item1, border.Item2, forPrinting, visibleBorders);
            var outerRect = GetBorderLocation(borderLocation, new CellBorderWithIndex(border.Item1.Item2, border.Item2), forPrinting);
            // Only this dummy's Size and style reach the output, through its strip thickness; its
            // colour is never used.
            var intermediateDummyBorder = CellBorders.Create(CellBorderStyle.ThinSolid, Color.White);
            var intermediateBorder = GetBorderLocation(borderLocation, new CellBorderWithIndex(intermediateDummyBorder, border.Item2), forPrinting);
            Rect innerRect;
            Rect outerRect2;
            if (border.Item2 == CellBorderIndex.Top || border.Item2 == CellBorderIndex.Bottom)
            {
                innerRect = new Rect(outerRect.TopLeft, new Point(outerRect.Right, intermediateBorder.Top));
                outerRect2 = new Rect(new Point(outerRect.Left, intermediateBorder.Bottom), outerRect.BottomRight);
            }
            else
            {
                innerRect = new Rect(outerRect.TopLeft, new Point(intermediateBorder.Left, outerRect.Bottom));
                outerRect2 = new Rect(new Point(intermediateBorder.Right, outerRect.Top), outerRect.BottomRight);
            }

            var isBorderHorizontal = IsBorderHorizontal(border.Item2);

            // Both lines keep the double style and colour, and GenerateOverlays later gives the
            // gap the first line's range.
            var lineGenOuter = new LayedOutBorder
                             {
                                 Color = border.Item1.Item2.Color,
                                 IsHorizontal = isBorderHorizontal,
                                 Style = border.Item1.Item2.Style,
                                 PrintLocation = innerRect,
                                 MatrixRange = border.Item1.Item1
                             };
            var lineGen2Outer = new LayedOutBorder
                              {
                                  Color = border.Item1.Item2.Color,
                                  IsHorizontal = isBorderHorizontal,
                                  Style = border.Item1.Item2.Style,
                                  PrintLocation = outerRect2,
                                  MatrixRange = border.Item1.Item1
                              };
            return new Tuple<LayedOutBorder, LayedOutBorder>(lineGenOuter, lineGen2Outer);
        }

        /// <summary>
        /// Dashes are 8 size units on and 3 off along the border, each converted for the border's
        /// orientation.
        /// </summary>
        private IEnumerable<LayedOutBorder> CreateDashedBorder(Tuple<Tuple<MatrixRange, ICellBorder>, CellBorderIndex> border, SheetLayout sheet, bool forPrinting, List<Tuple<Tuple<MatrixRange, ICellBorder>, CellBorderIndex>> visibleBorders)
        {
            var isHorizontal = border.Item2 == CellBorderIndex.Top || border.Item2 == CellBorderIndex.Bottom;
            var span = _dashInfo.GetScaledSpan(isHorizontal);
            var length = _dashInfo.GetScaledLength(isHorizontal);
            return CreateDashDot(border, sheet, forPrinting, span, length, visibleBorders);
        }

        private IEnumerable<LayedOutBorder> CreateDotBorder(
            Tuple<Tuple<MatrixRange, ICellBorder>, CellBorderIndex> border,
            SheetLayout sheet,
            bool forPrinting,
            List<Tuple<Tuple<MatrixRange, ICellBorder>, CellBorderIndex>> visibleBorders)
        {
            // Dots are 3 size units on and 2 off, laid out by the same routine as dashes.
            var isHorizontal = border.Item2 == CellBorderIndex.Top || border.Item2 == CellBorderIndex.Bottom;
            var span = _dotInfo.GetScaledSpan(isHorizontal);
            var length = _dotInfo.GetScaledLength(isHorizontal);
            return CreateDashDot(border, sheet, forPrinting, span, length, visibleBorders);
        }

        private IEnumerable<LayedOutBorder> CreateHairBorder(
            Tuple<Tuple<MatrixRange, ICellBorder>, CellBorderIndex> border,
            SheetLayout sheet,
            bool forPrinting,
            List<Tuple<Tuple<MatrixRange, ICellBorder>, CellBorderIndex>> visibleBorders)
        {
            // On-screen hairlines alternate 1 size unit on and 1 off.
            var isHorizontal = border.Item2 == CellBorderIndex.Top || border.Item2 == CellBorderIndex.Bottom;
            var span = _hairInfo.GetScaledSpan(isHorizontal);
            var length = _hairInfo.GetScaledLength(isHorizontal);
            return CreateDashDot(border, sheet, forPrinting, span, length, visibleBorders);
        }

        /// <summary>
        /// Cuts the overhang rectangle into pieces span long, stepping by span plus length, and
        /// hands each piece to CreateBorder, which takes the edge strip within it.
        /// </summary>
        private IEnumerable<LayedOutBorder> CreateDashDot(
            Tuple<Tuple<MatrixRange, ICellBorder>, CellBorderIndex> border,
            SheetLayout sheet, bool forPrinting, double span, double length,
            List<Tuple<Tuple<MatrixRange, ICellBorder>, CellBorderIndex>> visibleBorders)
        {
            var result = new List<LayedOutBorder>();
            var location = CreateBorderRectWithOverhang(sheet, border.Item1, border.Item2, forPrinting, visibleBorders);
            var isHorizontal = border.Item2 == CellBorderIndex.Top || border.Item2 == CellBorderIndex.Bottom;
            var start = isHorizontal ? location.Left : location.Top;
            var end = start + (isHorizontal ? location.Width : location.Height);
            // Snaps the first piece to a multiple of the period, so for non-negative starts the
            // pattern's phase depends on position rather than on where the border begins, and
            // adjoining borders line up. Example: with span 4, gap 2 and start 13, 13 % 6 is 1, so
            // pieces start at 12, 18 and 24. The first is clipped to 13–16, and with an end of 30
            // the loop stops at 30.
            var offset = -(start % (span + length));
            for (var d = start + offset; d < end; d += span + length)
            {
                Rect dashDotRect;
                if (isHorizontal)
                {
                    dashDotRect = new Rect(d, location.Top, span, location.Height);
                    // A piece that starts before the border is trimmed on the left; if nothing of
                    // it remains, it is skipped.
                    if (dashDotRect.Left < location.Left)
                    {
                        var leftOver = location.Left - dashDotRect.Left;
                        if (!(dashDotRect.Width - leftOver > 0))
                            continue;
                        dashDotRect = new Rect(location.Left, dashDotRect.Top, dashDotRect.Width - leftOver,
                                               dashDotRect.Height);
                    }
                    // A piece that runs past the end is shortened so that it finishes at the
                    // border's right edge.
                    if (dashDotRect.Right > location.Right)
                    {
                        var rightOver = dashDotRect.Right - location.Right;
                        if (dashDotRect.Width - rightOver > 0)
                            dashDotRect = new Rect(dashDotRect.Left, dashDotRect.Top, dashDotRect.Width - rightOver,
                                                   dashDotRect.Height);
                    }
                }
                else
                {
                    dashDotRect = new Rect(location.Left, d, location.Width, span);
                    // Vertical pieces are clipped the same way at the top and bottom.
                    if (dashDotRect.Top < location.Top)
                    {
                        var topOver = location.Top - dashDotRect.Top;
                        if (!(dashDotRect.Height - topOver > 0))
                            continue;
                        dashDotRect = new Rect(dashDotRect.Left, location.Top, dashDotRect.Width,
                                               dashDotRect.Height - topOver);
                    }
                    if (dashDotRect.Bottom > location.Bottom)
                    {
                        var bottomOver = dashDotRect.Bottom - location.Bottom;
                        if (dashDotRect.Height - bottomOver > 0)
                            dashDotRect = new Rect(dashDotRect.Left, dashDotRect.Top, dashDotRect.Width,
                                                   dashDotRect.Height - bottomOver);
                    }
                }
                // Each piece carries the border's colour and the whole range, so all pieces of one
                // border share one MatrixRange.
                result.Add(CreateBorder(new CellBorderWithIndex(border.Item1.Item2, border.Item2), dashDotRect,
                     border.Item1.Item2.Color, forPrinting, border.Item1.Item1));
            }
            return result;
        }

        /// <summary>
        /// Returns the largest of two or more values; with no extra values it is Math.Max of the
        /// first two.
        /// </summary>
        private static double Max(double first, double second, params double[] others)
        {
            var max = Math.Max(first, second);
            foreach (var size in others)
            {
                max = Math.Max(max, size);
            }
            return max;
        }

        /// <summary>
        /// Holds a pattern's drawn and empty lengths in border-size units and converts them to
        /// pixels for a given orientation, through the getters that BorderGenerator supplies.
        /// </summary>
        private class BorderOverlayInfo
        {
            private readonly Func<int, double> _horizontalGetter;
            private readonly Func<int, double> _verticalGetter;

            /// <summary>
            /// The getters are passed in vertical-then-horizontal order, the reverse of the field
            /// declarations above.
            /// </summary>
            public BorderOverlayInfo(int unscaledSpan, int unscaledLength, Func<int, double> verticalGetter, Func<int, double> horizontalGetter)
            {
                UnscaledSpan = unscaledSpan;
                UnscaledLength = unscaledLength;
                _verticalGetter = verticalGetter;
                _horizontalGetter = horizontalGetter;
            }

            private int UnscaledLength { get; set; }

            private int UnscaledSpan { get; set; }

            /// <summary>
            /// Scaled length of each drawn piece, which CreateDashDot uses as the piece size.
            /// </summary>
            public double GetScaledSpan(bool isHorizontal)
            {
                return isHorizontal ? _horizontalGetter(UnscaledSpan) : _verticalGetter(UnscaledSpan);
            }

            /// <summary>
            /// Scaled empty stretch between pieces, added to the span to give the step of the
            /// pattern.
            /// </summary>
            public double GetScaledLength(bool isHorizontal)
            {
                return isHorizontal ? _horizontalGetter(UnscaledLength) : _verticalGetter(UnscaledLength);
            }
        }
    }
}
