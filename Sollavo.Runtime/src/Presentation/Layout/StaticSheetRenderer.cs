/*
 * Renders a laid-out sheet, or one page of it, onto a static render target, and can also split the
 * sheet into pages through SheetPaginator. RenderImpl draws in a fixed layer order, and later
 * layers paint over earlier ones: barcodes, flat or brush cell backgrounds, watermarks,
 * vector-clipped pattern backgrounds, borders, images, cell text and then custom graphics. Every
 * item is shifted right by the _offset32 margin and by its own print offset. The public Render
 * overloads run inside LayedOutGraphicImage's scoped cache. After drawing, cells whose names are
 * in the signature-name set are returned as signature blocks.
 */
using Sollavo.Core.Layout;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Presentation.Layout.Paginator;
using Sollavo.Runtime.Presentation.Layout.Text;
using Sollavo.Runtime.Presentation.Rendering;
using Sollavo.Runtime.Structure.Forms.Client;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Visual = System.Windows.Media.Visual;
using DrawingContext = System.Windows.Media.DrawingContext;
using DrawingVisual = System.Windows.Media.DrawingVisual;
using ImageBrush = System.Windows.Media.ImageBrush;
using ProcessedTextChunk = Sollavo.Runtime.Presentation.Rendering.ProcessedTextChunk;
using RenderTargetBitmap = System.Windows.Media.Imaging.RenderTargetBitmap;
using GeometryCombineMode = System.Windows.Media.GeometryCombineMode;
using CombinedGeometry = System.Windows.Media.CombinedGeometry;
using RectangleGeometry = System.Windows.Media.RectangleGeometry;
using Geometry = System.Windows.Media.Geometry;
using SolidColorBrush = System.Windows.Media.SolidColorBrush;
using Brushes = System.Windows.Media.Brushes;
using Pen = System.Windows.Media.Pen;
using ColorExtensions = System.Windows.Media.ColorExtensions;
using CellBackgroundProvider = Sollavo.Runtime.UI.ViewModel.Sheet.CellBackgroundProvider;
using MatrixCell = Sollavo.Runtime.Structure.Forms.MatrixCell;

namespace Sollavo.Runtime.Presentation.Layout
{
    /// <summary>
    /// Holds mutable state: the signature-name set and MaskSensitiveInformation. Default and
    /// PresentationOnly are shared instances, so a change made through one of them is seen by every
    /// caller that uses that instance.
    /// </summary>
    public class StaticSheetRenderer : IStaticSheetRenderer
    {
        /// <summary>
        /// When true, cell text is drawn only for cells with no presentation or with an Unlocked
        /// lock state.
        /// </summary>
        private readonly bool _isPresentationOnly;
        /// <summary>
        /// The constructor always sets this to false, so the pattern passes stroke the pattern
        /// geometry rather than filling a rectangle through pattern clips.
        /// </summary>
        private readonly bool _isPatternClippingEnabled;
        /// <summary>
        /// The constructor always sets this to true, so pattern backgrounds take the
        /// location-grouping path in RenderImpl.
        /// </summary>
        private readonly bool _isCellGroupingEnabled;

        /// <summary>
        /// Clears the list of recognized signature names.
        /// </summary>
        public void ClearSignatureNames()
        {
            // With an empty set, RenderImpl returns no signature blocks and skips the search.
            _signatureNames.Clear();
        }

        /// <summary>
        /// Defines the signature names to look for when rendering sheet cells not handled
        /// by the embedded forms renderers (i.e., all of the legacy cells on the grid).
        /// </summary>
        /// <param name="names"></param>
        public void SetSignatureNames(IEnumerable<string> names)
        {
            // Replaces the whole set instead of merging into it. Matching ignores case under the
            // invariant culture, so names that differ only in case collapse into one entry.
            _signatureNames = new HashSet<string>(names, StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Retrieves the list of signature names which were defined via a call to SetSigantureNames.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<string> GetSignatureNames()
        {
            // Returns the live set object typed as a sequence. A later Clear empties what was
            // returned, but a later SetSignatureNames swaps in a new set and leaves the old one as
            // it was.
            return _signatureNames.AsEnumerable();
        }

        /// <summary>
        /// Starts empty so that Contains and Any work before any names are set.
        /// </summary>
        private HashSet<string> _signatureNames = new HashSet<string>();

        /// <summary>
        /// Only the presentation-only flag can be chosen here; the clipping and grouping flags are
        /// fixed.
        /// </summary>
        public StaticSheetRenderer(bool isPresentationOnly = false)
        {
            _isPresentationOnly = isPresentationOnly;
            _isPatternClippingEnabled = false;
            _isCellGroupingEnabled = true;
        }

        /// <summary>
        /// A shared instance that draws text for every cell the page allows.
        /// </summary>
        public static StaticSheetRenderer Default
        {
            get { return DefaultInstance; }
        }

        /// <summary>
        /// A shared instance that draws text only for unlocked cells or cells with no presentation.
        /// </summary>
        public static StaticSheetRenderer PresentationOnly
        {
            get { return PresentationOnlyInstance; }
        }

        private static readonly StaticSheetRenderer DefaultInstance = new StaticSheetRenderer(false);
        private static readonly StaticSheetRenderer PresentationOnlyInstance = new StaticSheetRenderer(true);

        /// <summary>
        /// A right margin of 45 twips (1/32 inch). Cell backgrounds, borders, images, clip rects
        /// and text chunks are all pushed right by it.
        /// </summary>
        private static readonly Dimension _offset32 = Dimension.FromTwips(45);

        /// <summary>
        /// Moves the rectangle without changing its size.
        /// </summary>
        private static Rect Offset(Rect original, double offsetX, double offsetY)
        {
            return new Rect(original.X + offsetX, original.Y + offsetY, original.Width, original.Height);
        }

        /// <summary>
        /// Determines whether privacy masking should be applied to cells prior to rendering.
        /// </summary>
        public bool MaskSensitiveInformation { get; set; }

        /// <summary>
        /// Stores the mapping on the layout before the paginator is built, so the layout carries
        /// this mapping afterwards. The pages returned are the ones ComputePageCount fills in.
        /// </summary>
        public IEnumerable<ISheetPage> GetPages(RectInt deviceViewport, IViewportMapping viewportMapping,
            FormAgencyLevel formLevel, ISheetLayout sheetLayout)
        {
            sheetLayout.SetViewportMapping(viewportMapping);
            var paginator = new SheetPaginator(GetPrintableSheetItems(sheetLayout), deviceViewport, sheetLayout, formLevel);
            paginator.ComputePageCount();
            return paginator.Pages;
        }

        /// <summary>
        /// Forwards to the private page render, so the same layering and image-cache scope apply.
        /// </summary>
        public IEnumerable<SignatureBlock> Render(IStaticRenderTarget renderTarget, IViewportMapping viewportMapping,
            ISheetLayout sheetLayout, ISheetPage page)
        {
            return Render(renderTarget, sheetLayout, page);
        }

        public IEnumerable<SignatureBlock> Render(IStaticRenderTarget renderTarget, IViewportMapping viewportMapping,
            ISheetLayout sheetLayout)
        {
            return Render(renderTarget, sheetLayout);
        }

        /// <summary>
        /// Puts every printable item of the sheet into one SheetPage, so the whole sheet renders in
        /// a single pass.
        /// </summary>
        public IEnumerable<SignatureBlock> Render(IStaticRenderTarget renderTarget, ISheetLayout sheetLayout)
        {
            var page = new SheetPage(GetPrintableSheetItems(sheetLayout), 1, 1);

            return Render(renderTarget, sheetLayout, page);
        }

        /// <summary>
        /// All drawing finishes inside the cache scope. Only the returned signature query is
        /// evaluated lazily, after the scope ends, and it reads no images.
        /// </summary>
        private IEnumerable<SignatureBlock> Render(IStaticRenderTarget renderTarget, ISheetLayout sheetLayout, ISheetPage page)
        {
            using (LayedOutGraphicImage.ScopedCache())
            {
                return RenderImpl(renderTarget, sheetLayout, page);
            }
        }

        /// <summary>
        /// The order of the passes below sets the z-order. Moving a pass changes what covers what,
        /// for example text drawn before backgrounds would be hidden.
        /// </summary>
        private IEnumerable<SignatureBlock> RenderImpl(IStaticRenderTarget renderTarget, ISheetLayout sheetLayout, ISheetPage page)
        {
            // A lasting change to the layout object, not undone when rendering ends.
            sheetLayout.UsePrintTheseRows = true;

            var viewportMapping = sheetLayout.ViewportMapping;
            var layoutEngine = new TextLayoutEngine(renderTarget.GetTextMetricsCalculator());
            var useTextBaseline = renderTarget.UseTextBaseline;

            // The page items are split by type once, and each pass then walks only its own list.
            var cells = page.Items.OfType<CellSheetItem>().ToList();
            var graphics = page.Items.OfType<GraphicImageSheetItem>().ToList();
            var borders = page.Items.OfType<BorderSheetItem>().ToList();
            var barcodes = page.Items.OfType<BarcodeSheetItem>().ToList();

            // Complex backgrounds are any pattern other than None, Solid included. Pattern
            // backgrounds are the same cells minus Solid, and they feed the vector pass further
            // down.
            var cellsWithComplexBackgrounds = cells.Where(c =>
                c.Cell.CellPresentation.CellFormat.PatternStyle != CellPatternStyle.None).ToList();
            var cellsWithPatternBackgrounds = cellsWithComplexBackgrounds.Where(c =>
                c.Cell.CellPresentation.CellFormat.PatternStyle != CellPatternStyle.Solid).ToList();

            // batch, single-threaded conversion of the barcodes
            foreach (var barcode in barcodes)
            {
                // The print offset is written into the element's bounds only while it is drawn.
                // The stored bounds are put back afterwards.
                var originalBounds = barcode.BarcodeElement.Bounds;
                // If DrawBarcode throws, the restore below is not reached and the element keeps
                // the shifted bounds.
                barcode.BarcodeElement.Bounds =
                    new Rect(barcode.BarcodeElement.Bounds.X + barcode.PrintOffset.X,
                        barcode.BarcodeElement.Bounds.Y + barcode.PrintOffset.Y,
                        barcode.BarcodeElement.Bounds.Width, barcode.BarcodeElement.Bounds.Height);
                renderTarget.DrawBarcode(barcode.BarcodeElement);
                barcode.BarcodeElement.Bounds = originalBounds;
            }

            // draw cell backgrounds
            foreach (var cell in cellsWithComplexBackgrounds)
            {
                var format = cell.Cell.CellPresentation.CellFormat;
                // The device rect gets both the margin and the print offset, while the model
                // transform gets only the margin on its left edge.
                var rect = Offset(cell.Cell.PrintLocation.ToRect(), _offset32.WpfUnits + cell.PrintOffset.X, cell.PrintOffset.Y);
                var transform = new RectDimension(cell.Cell.ModelDimensions);
                transform.Left += _offset32;

                // Cells flagged to ignore their background for print get no fill in this pass.
                // They still remain in the pattern list used later.
                if (!format.IgnoreBackgroundForPrint)
                {
                    // A Solid cell, or a pattern whose two colours match, is filled flat with the
                    // foreground colour. For example, a hatch drawn gray on gray becomes a plain
                    // gray fill.
                    if (format.PatternStyle == CellPatternStyle.Solid ||
                        format.PatternForegroundColor == format.PatternBackgroundColor)
                    {
                        renderTarget.FillRectangle(rect, transform, format.PatternForegroundColor);
                    }
                    else
                    {
                        // Other targets get a brush for every pattern. Direct-draw targets get one
                        // here only for colour-replaced styles, and their other patterns are left
                        // to the vector pass.
                        var isDirectDrawTarget = renderTarget is IDirectDrawRendererTarget;
                        if (!isDirectDrawTarget ||
                            CellBackgroundProvider.ColorReplacedStyles.Contains(format.PatternStyle))
                        {
                            renderTarget.FillRectangle(rect, transform,
                                CellBackgroundProvider.GetCellBackgroundBrush(format));
                        }
                    }
                }
            }

            // Watermarks come after the background fills, so they sit above them and under the
            // borders, images and text.
            foreach (var watermark in sheetLayout.Watermarks)
            {
                renderTarget.DrawWatermarks(watermark);
            }

            // The same type test as in the background pass, so the patterns skipped there for
            // direct-draw targets are drawn here.
            var isVectorClippedRenderingSupported = renderTarget is IDirectDrawRendererTarget;
            var replacedPatterns = CellBackgroundProvider.ColorReplacedStyles.ToList();

            // draw non-solid, non trivial cell background as vector clips (should render quicker)
            if (isVectorClippedRenderingSupported && cellsWithPatternBackgrounds.Any())
            {
                // Both branches skip colour-replaced styles and cells whose two colours match,
                // because the fill pass already handled them.
                if (!_isCellGroupingEnabled)
                {
                    RenderCellsGroupedByPattern(cellsWithPatternBackgrounds, replacedPatterns,
                        renderTarget as IDirectDrawRendererTarget);
                }
                else
                {
                    RenderCellsGroupedByLocation(cellsWithPatternBackgrounds, replacedPatterns,
                        renderTarget as IDirectDrawRendererTarget);
                }
            }

            // Draw Borders
            foreach (var border in borders)
            {
                // The model rect comes from the screen location through the mapping and gets only
                // the margin. The device rect gets the margin and the print offset.
                var modelDimension = sheetLayout.ViewportMapping.ToModel(border.Border.ScreenLocation);
                modelDimension.Left += _offset32;
                var location = Offset(border.Border.PrintLocation, _offset32.WpfUnits + border.PrintOffset.X, border.PrintOffset.Y);
                renderTarget.FillRectangle(location, modelDimension, border.Border.Color);
            }

            // draw graphics
            DrawGraphics(graphics, renderTarget);

            // Zero suppression is applied per page through ShouldPrintTextCell.
            foreach (var cell in cells.Where(c => c.Cell.HasText && ShouldPrintTextCell(c.Cell, page)))
            {
                // Cells whose text contains the marker "HideBRASAREN", in any case, are never
                // drawn. Presentation-only renderers also skip locked cells.
                if (!cell.Cell.FormattedText.Text.ContainsIgnoreCase("HideBRASAREN")
                    && (!_isPresentationOnly || cell.Cell.CellPresentation == null ||
                        cell.Cell.CellPresentation.LockState == CellPresentationLockState.Unlocked))
                {
                    RenderTextBlock(sheetLayout, viewportMapping, renderTarget, cell, layoutEngine, useTextBaseline);
                }
            }

            // Custom graphics are drawn last, over the cell text.
            if (sheetLayout.CustomGraphics != null)
            {
                DrawGraphics(sheetLayout.CustomGraphics.ToList(), renderTarget);
            }

            // Returns early so the cell list is not scanned when no names are set.
            if (!_signatureNames.Any())
            {
                return Enumerable.Empty<SignatureBlock>();
            }

            return SearchForSignatureBlocks(cells);
        }

        /// <summary>
        /// Returns a lazy query, so the set is read only when the caller enumerates it. A cell
        /// qualifies only if it is bound to a MatrixCell with a non-empty name that is in the set
        /// and its TextRect is not empty.
        /// </summary>
        private IEnumerable<SignatureBlock> SearchForSignatureBlocks(IEnumerable<CellSheetItem> cellCache)
        {
            return cellCache.Where(c =>
                {
                    // Any other bound element type gives a null name, which the check below
                    // rejects.
                    var cellName = (c.Cell?.BoundElement as MatrixCell)?.GetCellName();
                    var cellBounds = c.Cell?.TextRect ?? RectInt.Empty;

                    return !string.IsNullOrEmpty(cellName) &&
                           _signatureNames.Contains(cellName) &&
                           !cellBounds.IsEmpty;
                })
                .Select(c =>
                    {
                        var cellName = (c.Cell?.BoundElement as MatrixCell)?.GetCellName();

                        return new SignatureBlock(c.Cell?.TextRect ?? RectInt.Empty, cellName);
                    });
        }

        /// <summary>
        /// Direct-draw targets take the grouping overload, which skips non-image graphics without
        /// an error. Other targets draw each graphic on its own, and any non-image graphic throws.
        /// </summary>
        private void DrawGraphics(List<GraphicImageSheetItem> graphics, IStaticRenderTarget renderTarget)
        {
            var drawTarget = renderTarget as IDirectDrawRendererTarget;

            if (drawTarget != null)
            {
                DrawGraphics(graphics, drawTarget);
                return;
            }

            foreach (var graphic in graphics)
            {
                // This builds the same rect that GetGraphicRect returns: the top-left shifted by
                // the margin and the print offset, with the image's own size.
                Rect drawPosition = new Rect();
                if (graphic.GraphicImage.Graphic.GraphicType == GraphicType.Image)
                {
                    var graphicsImage = graphic.GraphicImage;
                    drawPosition.Location = new Point(
                        graphicsImage.TopLeft.X + _offset32.WpfUnits + graphic.PrintOffset.X,
                        graphicsImage.TopLeft.Y + graphic.PrintOffset.Y);
                    drawPosition.Size = new Size(graphicsImage.Width, graphicsImage.Height);
                }
                else
                {
                    throw new NotImplementedException();
                }

                renderTarget.DrawGraphic(drawPosition, graphic.GraphicImage);
            }
        }

        /// <summary>
        /// An image that overlaps nothing is drawn as is. An overlapping group is flattened into
        /// one bitmap that covers the group's union rect, and that bitmap is drawn in a single
        /// call.
        /// </summary>
        private void DrawGraphics(List<GraphicImageSheetItem> inputList, IDirectDrawRendererTarget renderTarget)
        {
            var groupedGraphics = GroupGraphics(inputList);
            foreach (var group in groupedGraphics)
            {
                if (group.Count == 1)
                {
                    foreach (var graphicImageSheetItem in group)
                    {
                        renderTarget.DrawGraphic(GetGraphicRect(graphicImageSheetItem), graphicImageSheetItem.GraphicImage);
                    }
                }
                else
                {
                    Rect targetRect;
                    var bitmap = CreateSingleBitmap(group, out targetRect);
                    renderTarget.DrawGraphic(targetRect, bitmap);
                }
            }
        }

        /// <summary>
        /// Builds one bitmap for a group of images. targetRect is the union of the members' draw
        /// rects, and each member is drawn at its position relative to the union's top-left corner.
        /// </summary>
        System.Windows.Media.Imaging.BitmapSource CreateSingleBitmap(List<GraphicImageSheetItem> group, out Rect targetRect)
        {
            targetRect = new Rect();
            // A new Rect sits at the origin, so joining it would stretch the union out to (0,0).
            // The first member's rect is used as the seed instead.
            var firstTime = true;

            foreach (var item in group)
            {
                var thisRect = GetGraphicRect(item);
                if (firstTime)
                {
                    targetRect = thisRect;
                }
                firstTime = false;
                targetRect.Union(thisRect);
            }

            // Example: a union 96 units wide becomes 96 × 600 / 96 = 600 pixels wide, rendered at
            // 600 dpi so it still covers 96 units.
            var logicalDpi = 600;
            // we want a logicalDpi inch bitmap -> logicalDpi / 96dpi is the scale factor for WPF
            var dpi = logicalDpi / 96d; // we started with a 96dpi bitmap
            // The cast to int truncates, so a fraction of a pixel at the right or bottom edge is
            // dropped.
            var renderBit = new RenderTargetBitmap((int)(targetRect.Width * dpi), (int)(targetRect.Height * dpi), logicalDpi, logicalDpi, System.Windows.Media.PixelFormats.Default);
            var drawVisual = new DrawingVisual();
            using (DrawingContext drawingContext = drawVisual.RenderOpen())
            {
                foreach (var item in group)
                {
                    var thisRect = GetGraphicRect(item);
                    var transformedRect = new Rect(thisRect.X - targetRect.X, thisRect.Y - targetRect.Y, thisRect.Width, thisRect.Height);
                    var brush = new ImageBrush(item.GraphicImage.CreateBitmapImage(false));
                    drawingContext.DrawRectangle(brush, null, transformedRect);
                }
            }
            // Rasterises every member's drawing into the bitmap in one pass.
            renderBit.Render(drawVisual);
            return renderBit;
        }

        /// <summary>
        /// Only Image graphics are grouped; others are dropped. Each loop removes one group from
        /// remainingItems, so the loop ends when every image belongs to a group.
        /// </summary>
        List<List<GraphicImageSheetItem>> GroupGraphics(List<GraphicImageSheetItem> inputList)
        {
            // probably a faster way of doing this but at first the pics number about 20 so N squared will do
            var remainingItems = inputList.Where(g => g.GraphicImage.Graphic.GraphicType == GraphicType.Image).ToList();
            var returnVal = new List<List<GraphicImageSheetItem>>();
            while (remainingItems.Count > 0)
            {
                // Each call removes at least its seed image, so the list shrinks on every pass.
                returnVal.Add(GetFirstImageCollection(ref remainingItems));
            }
            return returnVal;
        }

        /// <summary>
        /// Builds the group that is connected to the first remaining image. Example: A overlaps B
        /// and B overlaps C, but A does not touch C. The first round adds B, the second round adds
        /// C, and the third round finds nothing, so A, B and C become one group.
        /// </summary>
        List<GraphicImageSheetItem> GetFirstImageCollection(ref List<GraphicImageSheetItem> remainingItems)
        {
            var returnVal = new List<GraphicImageSheetItem>();
            if (remainingItems.Count > 0)
            {
                var first = remainingItems[0];
                returnVal.Add(first);
                // The list is changed in place, and the caller sees the removals.
                remainingItems.Remove(first);

                // keep looking through the remaining collection until you don't add anything for a full loop
                var overlaps = OverlappingImages(returnVal, remainingItems);
                while (overlaps.Count > 0)
                {
                    // Overlapping items are removed from remainingItems as they join, so no item
                    // lands in two groups.
                    returnVal.AddRange(overlaps);
                    foreach (var item in overlaps)
                    {
                        remainingItems.Remove(item);
                    }
                    overlaps = OverlappingImages(returnVal, remainingItems);
                }

            }
            return returnVal;
        }

        /// <summary>
        /// Each remaining item is added at most once, because the break stops after its first hit.
        /// Rect.IntersectsWith treats shared edges as an intersection, so images that only touch
        /// are grouped as well.
        /// </summary>
        private List<GraphicImageSheetItem> OverlappingImages(List<GraphicImageSheetItem> collection, List<GraphicImageSheetItem> remainingItems)
        {
            var returnVal = new List<GraphicImageSheetItem>();
            foreach (var item in remainingItems)
            {
                var thisRect = GetGraphicRect(item);
                foreach (var graphicImageSheetItem in collection)
                {
                    if (GetGraphicRect(graphicImageSheetItem).IntersectsWith(thisRect))
                    {
                        returnVal.Add(item);
                        break;
                    }
                }
            }
            return returnVal;
        }

        /// <summary>
        /// Used for grouping, union bounds and drawing, so every step applies the same margin and
        /// print offset.
        /// </summary>
        Rect GetGraphicRect(GraphicImageSheetItem item)
        {
            Rect drawPosition = new Rect();
            var graphicsImage = item.GraphicImage;
            drawPosition.Location = new Point(graphicsImage.TopLeft.X + _offset32.WpfUnits + item.PrintOffset.X, graphicsImage.TopLeft.Y + item.PrintOffset.Y);
            drawPosition.Size = new Size(graphicsImage.Width, graphicsImage.Height);
            return drawPosition;
        }

        /// <summary>
        /// When the page flag is off, every text cell prints. When it is on, cells are skipped
        /// where the second item of IsEmptyNumerical's result is true.
        /// </summary>
        private bool ShouldPrintTextCell(LayedOutCell cell, ISheetPage page)
        {
            return !page.PrintCellsWithoutZeros || !cell.FormattedText.Text.IsEmptyNumerical().Item2;
        }

        /// <summary>
        /// Masking wins: the privacy decorator is returned before the zero check, so a masked cell
        /// keeps its own alignment. An unmasked cell holding a hard-coded zero has its alignment
        /// set to Right on the cell itself, and that change lasts after rendering.
        /// </summary>
        protected virtual ILayedOutText GetDecoratedLayedOutText(LayedOutCell toDecorate)
        {
            PrivateDataType privateDataType = toDecorate.CellPresentation.PrivateData;

            if (MaskSensitiveInformation && privateDataType !=
                PrivateDataType.None)
            {
                return new PrivacyLayedOutTextDecorator(privateDataType, toDecorate);
            }

            if (toDecorate.BoundCell.IsHardCodedZero())
            {
                toDecorate.HorizontalAlignment = Sollavo.Runtime.Presentation.HorizontalAlignment.Right;
            }

            return toDecorate;
        }

        /// <summary>
        /// Draws a single text block to the output device
        /// </summary>
        /// <param name="layout"></param>
        /// <param name="view"></param>
        /// <param name="target"></param>
        /// <param name="cell"></param>
        /// <param name="layoutEngine"></param>
        /// <param name="useTextBaseline"></param>
        private void RenderTextBlock(ISheetLayout layout, IViewportMapping view, IStaticRenderTarget target, CellSheetItem cell, TextLayoutEngine layoutEngine, bool useTextBaseline)
        {
            // The print offsets are in 96-per-inch units; here they are turned into Dimensions for
            // the model-space clip rect.
            var yOffset = Dimension.FromSpecifiedDpi(cell.PrintOffset.Y, 96);
            var xOffset = Dimension.FromSpecifiedDpi(cell.PrintOffset.X, 96);
            var textBlock = layoutEngine.LayoutTextBlock(view, useTextBaseline, GetDecoratedLayedOutText(cell.Cell));

            // Create a clipping rect, offset if necessary
            var clippingRect = new RectDimension(textBlock.ClippingRect.Left + xOffset + _offset32,
                textBlock.ClippingRect.Top + yOffset,
                textBlock.ClippingRect.Width,
                textBlock.ClippingRect.Height);


            // If the sheet layout's AutosizeCells correlates to this cell
            if (layout.AutosizeUserCells && cell.Cell != null && cell.Cell.CellPresentation != null && cell.Cell.CellPresentation.LockState != CellPresentationLockState.Unlocked)
            {
                var autosizeEnabled = true;

                // A locked cell whose text ends in at least 4 dot-type characters beyond trailing
                // spaces is not autosized. Example: "Total...." trims to "Total"; 5 + 4 ≤ 9, so
                // autosize is off. With "Total..", 5 + 4 > 7, so autosize stays on.
                if (cell.Cell.CellPresentation != null && cell.Cell.CellPresentation.LockState == CellPresentationLockState.Locked
                    && TrimDots(cell.Cell.FormattedText.Text).Length + d_DotCountForBorderEffect <= cell.Cell.FormattedText.Text.Length)
                {
                    // change this so that the cell text is not autosized if it has the standard border effect
                    autosizeEnabled = false;
                }


                // The left, general and right cases move the left edge by the full shift and
                // shrink the width by the same amount, so the right edge stays where the layout
                // put it. Center cases use half. For a total shift of 10, left/right give left+10
                // and width−10, and center gives left+5 and width−5. Any other alignment keeps the
                // default clip.
                switch (cell.Cell.HorizontalAlignment)
                {
                    case Sollavo.Runtime.Presentation.HorizontalAlignment.Left:
                    case Sollavo.Runtime.Presentation.HorizontalAlignment.General:                                          
                        clippingRect = new RectDimension(textBlock.ClippingRect.Left + xOffset + _offset32,
                            textBlock.ClippingRect.Top + yOffset,
                            textBlock.ClippingRect.Width - xOffset - _offset32,
                            textBlock.ClippingRect.Height);
                        break;
                    case Sollavo.Runtime.Presentation.HorizontalAlignment.Center:
                    case Sollavo.Runtime.Presentation.HorizontalAlignment.CenterAcrossCells:
                        clippingRect = new RectDimension(textBlock.ClippingRect.Left + (xOffset + _offset32) / 2,
                            textBlock.ClippingRect.Top + yOffset,
                            textBlock.ClippingRect.Width - (xOffset + _offset32) / 2,
                            textBlock.ClippingRect.Height);
                        break;
                    case Sollavo.Runtime.Presentation.HorizontalAlignment.Right:
                        clippingRect = new RectDimension(textBlock.ClippingRect.Left + xOffset + _offset32,
                            textBlock.ClippingRect.Top + yOffset,
                            textBlock.ClippingRect.Width - xOffset - _offset32,
                            textBlock.ClippingRect.Height);
                        break;
                }

                // Clipping
                target.BeginTextBlock(layout.ViewportMapping.ToDevice(clippingRect), clippingRect);

                // Rendering - Use Autosize if applicable
                RenderTextBlockLines(layout, textBlock, target, cell.PrintOffset, new AutosizeTextAttributes
                {
                    AutosizeEnabled = autosizeEnabled,
                    Alignment = cell.Cell.HorizontalAlignment,
                    ClippingRect = clippingRect,
                    Offset = new Point((cell.PrintOffset.X + _offset32.WpfUnits), cell.PrintOffset.Y)
                });
            }
            else // Standard way of doing things. Render textblocklines to enumerable.
            {
                // Uses the default clip from above, with autosize switched off.
                target.BeginTextBlock(layout.ViewportMapping.ToDevice(clippingRect), clippingRect);

                RenderTextBlockLines(layout, textBlock, target, cell.PrintOffset, new AutosizeTextAttributes { AutosizeEnabled = false });
            }

            // Closes the block opened in whichever branch ran above, so every BeginTextBlock has a
            // matching end.
            target.EndTextBlock();
        }


        // Sentinel dot count used in cell rendering to mimic a user buffer behavior for locked area characters at the end 
        private const int d_DotCountForBorderEffect = 4;

        /// <summary>
        /// Method used to trim end ormatting dots that may occur on locked area end content when rendering
        /// </summary>
        /// <param name="inputText"></param>
        /// <returns></returns>
        public static string TrimDots(string inputText)
        {
            var trimBasic = inputText.TrimEnd(m_Spaces);
            var trimDots = inputText.TrimEnd(m_DotChars);
            if (trimDots.Length < trimBasic.Length)
            {
                return trimDots;
            }
            return inputText;
        }

        /// <summary>
        /// The space is included so that mixed runs such as ". . ." are trimmed as one run.
        /// </summary>
        private static readonly char[] m_DotChars = new []{' ', '.', '-', '_'};
        private static readonly char[] m_Spaces = new []{' '};

        /// <summary>
        /// Processes each line's chunks through the target, using the autosize overload when it is
        /// enabled. It then moves every processed chunk right by the margin before drawing it, and
        /// wraps each line in BeginTextLine and EndTextLine.
        /// </summary>
        private static void RenderTextBlockLines(ISheetLayout layout, LayedOutTextBlock textBlock, IStaticRenderTarget target, Point offset, AutosizeTextAttributes autosizeAttributes)
        {
            // processes and prints all text chunks
            foreach (var line in textBlock.Lines)
            {
                IEnumerable<ProcessedTextChunk> chunks;
                if (autosizeAttributes.AutosizeEnabled)
                {
                    chunks = target.ProcessTextChunks(line.Chunks, autosizeAttributes);
                }
                else
                {
                    chunks = target.ProcessTextChunks(line.Chunks);
                }
                target.BeginTextLine();
                foreach (var chunk in chunks)
                {
                    // Changes the chunk in place. The draw position gets only the margin, while
                    // the print position below also gets the cell's print offset.
                    chunk.ProcessedDrawPos.X += _offset32;
                    var newX = chunk.ProcessedPrintPos.X + _offset32.WpfUnits + offset.X;
                    var newY = chunk.ProcessedPrintPos.Y + offset.Y;
                    chunk.ProcessedPrintPos = new Point(newX, newY);
                    target.DrawTextChunk(chunk);
                }
                target.EndTextLine();
            }
        }

        /// <summary>
        /// Cells whose presentation hints at a barcode become barcode items, and every other
        /// non-trivial visible cell becomes a text cell. Only LayedOutGraphicImage graphics are
        /// included, together with VisibleBorders(true).
        /// </summary>
        private static IEnumerable<ISheetItem> GetPrintableSheetItems(ISheetLayout sheetLayout)
        {
            var printableSheetItems = new List<ISheetItem>();
            printableSheetItems.AddRange(
                sheetLayout.NonTrivialVisibleCells.Select(c =>
                    c.CellPresentation?.PresentationTypeHint == CellPresentationType.Barcode
                        ? (ISheetItem)new BarcodeSheetItem(c, sheetLayout.ToViewMatrixPos(c.SheetUniqueId))
                        : new CellSheetItem(c, sheetLayout.ToViewMatrixPos(c.SheetUniqueId))));
            printableSheetItems.AddRange(sheetLayout.VisibleGraphics.OfType<LayedOutGraphicImage>().Select(g => new GraphicImageSheetItem(g)));
            printableSheetItems.AddRange(sheetLayout.VisibleBorders(true).Select(b => new BorderSheetItem(b)));
            return printableSheetItems;
        }

        /// <summary>
        /// Draws pattern backgrounds in clusters of cells that share a pattern and foreground
        /// colour and lie close together. The dictionary marks cells already used, so each cell is
        /// drawn in one cluster only. Each cluster's pattern spans the cluster's bounding box and
        /// is clipped to the union of its cells.
        /// </summary>
        private void RenderCellsGroupedByLocation(IEnumerable<CellSheetItem> cellsWithComplexBackgrounds, IList<CellPatternStyle> replacedPatterns, IDirectDrawRendererTarget target)
        {
            var cellsAndUsageStatus = (from cell in cellsWithComplexBackgrounds
                let cellFormat = cell.Cell.CellPresentation.CellFormat
                let format = cellFormat.PatternStyle
                let foreColor = cellFormat.PatternForegroundColor
                where !replacedPatterns.Contains(cellFormat.PatternStyle) && !foreColor.Equals(cellFormat.PatternBackgroundColor)
                select new KeyValuePair<CellSheetItem, bool>(cell, false)).ToDictionary(a => a.Key, a => a.Value);
            // Each outer pass marks at least its seed as used, so the loop ends.
            while (cellsAndUsageStatus.Any(c => !c.Value))
            {
                var startingCell = cellsAndUsageStatus.FirstOrDefault(c => !c.Value);
                var format = startingCell.Key.Cell.CellPresentation.CellFormat;
                var pattern = format.PatternStyle;
                var foreColor = format.PatternForegroundColor;
                // These are the unused cells that match the seed's pattern and colour. The loop
                // below grows clusters from them.
                var joinedCells = cellsAndUsageStatus.Where(c =>
                    !c.Value && c.Key.Cell.CellPresentation.CellFormat.PatternStyle == pattern &&
                        c.Key.Cell.CellPresentation.CellFormat.PatternForegroundColor == foreColor).ToDictionary(a => a.Key, a => false);
                while (joinedCells.Any(c => !c.Value))
                {
                    startingCell = joinedCells.FirstOrDefault(c =>
                        !c.Value);
                    // The seed is marked in both dictionaries, so neither it nor its cluster is
                    // picked again.
                    joinedCells[startingCell.Key] = true;
                    cellsAndUsageStatus[startingCell.Key] = true;
                    var current = startingCell.Key;

                    var cellLocation = current.Cell.PrintLocation;
                    var topOfCell = cellLocation.Top + current.PrintOffset.Y;
                    var leftOfCell = cellLocation.Left + current.PrintOffset.X;
                    var bottomOfCell = cellLocation.Bottom() + current.PrintOffset.Y;
                    var rightOfCell = cellLocation.Right() + current.PrintOffset.X;
                    var rect = new RectangleGeometry(
                        Offset(cellLocation.ToRect(), _offset32.WpfUnits + current.PrintOffset.X,
                            current.PrintOffset.Y));
                    // Joining the rect with itself gives a CombinedGeometry to start from, and
                    // further cells are unioned into it.
                    var geom = new CombinedGeometry(GeometryCombineMode.Union, rect, rect);
                    var proceed = true;
                    var offsetTransform = _offset32.WpfUnits;
                    while (proceed)
                    {
                        proceed = false;
                        // The two rects extend the cluster's bounds outward and pull them inward
                        // by offsetTransform. A candidate joins if its edges fall between them on
                        // both axes, so cells that overlap or sit within that tolerance are
                        // merged.
                        var activeCell = new Rect(leftOfCell + offsetTransform, topOfCell + offsetTransform,
                            rightOfCell - leftOfCell + offsetTransform,
                            bottomOfCell - topOfCell + offsetTransform);
                        // Math.Max keeps the inner rect from getting a negative position or size,
                        // which a WPF Rect does not accept.
                        var currentCell = new Rect(Math.Max(0, leftOfCell - offsetTransform),
                            Math.Max(0, topOfCell - offsetTransform),
                            Math.Max(0, rightOfCell - leftOfCell - offsetTransform),
                            Math.Max(0, bottomOfCell - topOfCell - offsetTransform));
                        foreach (var cell in joinedCells.Keys)
                        {
                            if (!joinedCells[cell])
                            {
                                var add = false;
                                var location = cell.Cell.PrintLocation;
                                var checkRectTop = location.Top + cell.PrintOffset.Y;
                                var checkRectLeft = location.Left + cell.PrintOffset.X;
                                var checkRectBottom = location.Bottom() + cell.PrintOffset.Y;
                                var checkRectRight = location.Right() + cell.PrintOffset.X;
                                if ((checkRectBottom <= activeCell.Bottom && checkRectBottom >= currentCell.Top) ||
                                    ((checkRectTop >= currentCell.Top && checkRectTop <= activeCell.Bottom)
                                     || (checkRectTop <= activeCell.Top && checkRectBottom >= currentCell.Bottom)))
                                {
                                    if ((checkRectLeft >= currentCell.Left && checkRectLeft <= activeCell.Right) ||
                                        ((checkRectRight <= activeCell.Right && checkRectRight >= currentCell.Left)
                                         || (checkRectLeft <= activeCell.Left &&
                                             checkRectRight >= currentCell.Right)))
                                    {
                                        add = true;
                                    }
                                }
                                if (add)
                                {
                                    joinedCells[cell] = true;
                                    cellsAndUsageStatus[cell] = true;
                                    if (cell.Cell.PrintLocation.Top + cell.PrintOffset.Y < topOfCell)
                                    {
                                        topOfCell = cell.Cell.PrintLocation.Top + cell.PrintOffset.Y;
                                    }
                                    if (cell.Cell.PrintLocation.Left + cell.PrintOffset.X < leftOfCell)
                                    {
                                        leftOfCell = cell.Cell.PrintLocation.Left + cell.PrintOffset.X;
                                    }
                                    if (cell.Cell.PrintLocation.Bottom() + cell.PrintOffset.Y > bottomOfCell)
                                    {
                                        bottomOfCell = cell.Cell.PrintLocation.Bottom() + cell.PrintOffset.Y;
                                    }
                                    if (cell.Cell.PrintLocation.Right() + cell.PrintOffset.X > rightOfCell)
                                    {
                                        rightOfCell = cell.Cell.PrintLocation.Right() + cell.PrintOffset.X;
                                    }

                                    rect = new RectangleGeometry(
                                        Offset(cell.Cell.PrintLocation
                                            .ToRect(), _offset32.WpfUnits + cell.PrintOffset.X,
                                            cell.PrintOffset.Y));
                                    geom = new CombinedGeometry(GeometryCombineMode.Union, geom, rect);
                                    proceed = true;
                                    // Leaving the loop restarts the scan against the enlarged
                                    // bounds, and the foreach over joinedCells.Keys does not
                                    // resume after joinedCells has been written to.
                                    break;
                                }
                            }
                        }
                    }

                    // The +1 makes the box one unit larger than the extent. For example, top 10
                    // and bottom 40 give a height of 31.
                    var h = bottomOfCell - topOfCell + 1;
                    var w = rightOfCell - leftOfCell + 1;

                    var printLocation = new Rect(leftOfCell + _offset32.WpfUnits, topOfCell, w, h);
                    var patternBrush = new SolidColorBrush(ColorExtensions.ToWindowsMediaColor(foreColor));
                    patternBrush.Freeze();
                    // Pattern clipping is off as constructed, so CreatePatternGeometry's pieces
                    // are drawn white-filled with a black pen whose thickness depends on the
                    // style. Each piece is limited to the cells' union minus that piece.
                    var clips = _isPatternClippingEnabled ? CellBackgroundProvider.CreatePatternClips(printLocation, format.PatternStyle) : CellBackgroundProvider.CreatePatternGeometry(printLocation, format.PatternStyle);
                    foreach (var cellClip in clips)
                    {
                        var baseClip = new CombinedGeometry(GeometryCombineMode.Exclude, geom, cellClip);
                        // Every PushClip is matched by the Pop below within the same iteration, so
                        // clips do not pile up across pieces.
                        target.PushClip(baseClip);
                        if (_isPatternClippingEnabled)
                        {
                            target.DrawRectangle(patternBrush, null, printLocation);
                        }
                        else
                        {
                            target.DrawGeometry(Brushes.White, new Pen(Brushes.Black, CellBackgroundProvider.GetPenThicknessForCellPatternStyle(format.PatternStyle)), cellClip);
                        }
                        target.Pop();
                    }
                }
            }
        }

        /// <summary>
        /// Groups by pattern and foreground colour only, wherever the cells lie. Two far-apart
        /// cells with the same hatch therefore share one bounding box, and the pattern runs across
        /// both, clipped to the union of the cells. patternsUsed ensures each pair is drawn once.
        /// </summary>
        private void RenderCellsGroupedByPattern(IList<CellSheetItem> cellsWithComplexBackgrounds, IList<CellPatternStyle> replacedPatterns, IDirectDrawRendererTarget target)
        {
            var patternsUsed = new List<Tuple<CellPatternStyle, Color>>();

            for (var i = 0; i < cellsWithComplexBackgrounds.Count; ++i)
            {
                var current = cellsWithComplexBackgrounds[i];

                var format = current.Cell.CellPresentation.CellFormat;
                var pattern = format.PatternStyle;
                var foreColor = format.PatternForegroundColor;
                if (replacedPatterns.Contains(format.PatternStyle) || foreColor.Equals(format.PatternBackgroundColor) ||
                    patternsUsed.Any(p => p.Item1 == pattern && p.Item2 == foreColor))
                {
                    continue;
                }
                patternsUsed.Add(Tuple.Create(pattern, foreColor));
                var joinedCells = cellsWithComplexBackgrounds.Where(c =>
                    c.Cell.CellPresentation.CellFormat.PatternStyle == pattern &&
                    c.Cell.CellPresentation.CellFormat.PatternForegroundColor == foreColor).ToList();

                // The current cell itself matches the filter, so First always finds an element.
                var cell = joinedCells.First();

                var cellLocation = cell.Cell.PrintLocation;
                var topOfCell = cellLocation.Top + cell.PrintOffset.Y;
                var leftOfCell = cellLocation.Left + cell.PrintOffset.X;
                var bottomOfCell = cellLocation.Bottom() + cell.PrintOffset.Y;
                var rightOfCell = cellLocation.Right() + cell.PrintOffset.X;
                var rect = new RectangleGeometry(Offset(cellLocation.ToRect(), _offset32.WpfUnits + cell.PrintOffset.X, cell.PrintOffset.Y));
                var geom = new CombinedGeometry(GeometryCombineMode.Union, rect, rect);

                foreach (var item in joinedCells.Skip(1))
                {
                    if (item.Cell.PrintLocation.Top + item.PrintOffset.Y < topOfCell)
                    {
                        topOfCell = item.Cell.PrintLocation.Top + item.PrintOffset.Y;
                    }
                    if (item.Cell.PrintLocation.Left + item.PrintOffset.X < leftOfCell)
                    {
                        leftOfCell = item.Cell.PrintLocation.Left + item.PrintOffset.X;
                    }
                    if (item.Cell.PrintLocation.Bottom() + item.PrintOffset.Y > bottomOfCell)
                    {
                        bottomOfCell = item.Cell.PrintLocation.Bottom() + item.PrintOffset.Y;
                    }
                    if (item.Cell.PrintLocation.Right() + item.PrintOffset.X > rightOfCell)
                    {
                        rightOfCell = item.Cell.PrintLocation.Right() + item.PrintOffset.X;
                    }
                    rect = new RectangleGeometry(Offset(item.Cell.PrintLocation.ToRect(), _offset32.WpfUnits + item.PrintOffset.X, item.PrintOffset.Y));
                    geom = new CombinedGeometry(GeometryCombineMode.Union, geom, rect);
                }

                // The same +1 sizing as in the location-grouped path.
                var height = bottomOfCell - topOfCell + 1;
                var width = rightOfCell - leftOfCell + 1;

                var printLocation = new Rect(leftOfCell + _offset32.WpfUnits, topOfCell, width, height);

                var patternBrush = new SolidColorBrush(ColorExtensions.ToWindowsMediaColor(foreColor));
                patternBrush.Freeze();
                var clips = _isPatternClippingEnabled ? CellBackgroundProvider.CreatePatternClips(printLocation, format.PatternStyle) : CellBackgroundProvider.CreatePatternGeometry(printLocation, format.PatternStyle);
                foreach (var cellClip in clips)
                {
                    // Clips and draws each pattern piece the same way as the location-grouped
                    // path, with a Pop for every PushClip.
                    var baseClip = new CombinedGeometry(GeometryCombineMode.Exclude, geom, cellClip);
                    target.PushClip(baseClip);
                    if (_isPatternClippingEnabled)
                    {
                        target.DrawRectangle(patternBrush, null, printLocation);
                    }
                    else
                    {
                        target.DrawGeometry(Brushes.White, new Pen(Brushes.Black, CellBackgroundProvider.GetPenThicknessForCellPatternStyle(format.PatternStyle)), cellClip);
                    }
                    target.Pop();
                }
            }
        }
    }
}
