/*
 * Maps sheet graphics (lines, text and images) to layout objects in device coordinates and caches
 * those objects by graphic id. GetLayout dispatches on the graphic type. Each layout method reuses
 * the cached object for that id, or creates and stores one, and then refreshes it from the
 * presentation through the sheet's viewport mapping. Image entries can carry a barcode source
 * built with the formula evaluator, and images flagged dynamic can be refreshed or checked for new
 * sources across the whole cache. Clear empties the cache, so the next layout call builds fresh
 * objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;

namespace Sollavo.Runtime.Presentation.Layout
{
    /// <summary>
    /// Provides layout of graphic sheet elements.
    /// This creates the matrix of positionable placeholders that form a sheet
    /// </summary>
    internal class GraphicElementLayoutEngine
    {
        private readonly ISheetLayout _layout;
        private readonly IContextAwareFormulaEvaluator _formulaEvaluator;
        /// <summary>
        /// One entry per graphic id, shared by all calls, so laying out the same graphic again
        /// updates the existing object instead of creating a new one.
        /// </summary>
        private readonly Dictionary<int, LayedOutGraphic> _graphics = new Dictionary<int, LayedOutGraphic>();

        public GraphicElementLayoutEngine(ISheetLayout layout, IContextAwareFormulaEvaluator formulaEvaluator)
        {
            _layout = layout;
            _formulaEvaluator = formulaEvaluator;
        }

        public void UpdateDynamicGraphics()
        {
            // Calls Update on every cached image flagged dynamic. Lines and text entries are
            // skipped.
            _graphics.Values.OfType<LayedOutGraphicImage>().Where(x => x.IsDynamic).ForEach(x => x.Update());
        }

        public bool ContainsChangedDynamicGraphics()
        {
            // True when at least one dynamic cached image reports a new source. An empty cache
            // gives false.
            return _graphics.Values.OfType<LayedOutGraphicImage>().Where(x => x.IsDynamic).Any(x => x.HasNewSource);
        }

        public bool IsDynamicGraphic(LayedOutGraphic graphic)
        {
            var image = graphic as LayedOutGraphicImage;
            return image != null && image.IsDynamic;
        }

        public LayedOutGraphic GetLayout(IGraphic graphic)
        {
            switch (graphic.GraphicType)
            {
                case GraphicType.Line:
                    return LayoutLine(graphic as ILineGraphic);
                case GraphicType.Text:
                    return LayoutText(graphic as ITextGraphic);
                case GraphicType.Image:
                    return LayoutImage(graphic as IImageGraphic);
                default:
                    // Any other graphic type throws NotSupportedException.
                    throw new NotSupportedException();
            }
        }

        private LayedOutGraphic LayoutText(ITextGraphic textPresentation)
        {
            LayedOutGraphic result;

            var graphicId = textPresentation.Id;
            if (!_graphics.TryGetValue(graphicId, out result))
            {
                result = new LayoutOutGraphicText(textPresentation);
                _graphics[graphicId] = result;
            }

            // If the id is already cached as a different kind of layout object, this cast yields
            // null. In that case nothing is updated and null is returned.
            var text = result as LayoutOutGraphicText;
            if (text != null)
            {
                // TextRect holds the device rectangle from the viewport mapping, while
                // ModelTextRect keeps the model position unchanged.
                text.TextRect = _layout.ViewportMapping.ToDevice(textPresentation.Position);
                text.ModelTextRect = textPresentation.Position;
            }

            return text;
        }

        private LayedOutGraphic LayoutLine(ILineGraphic linePresentation)
        {
            var mapping = _layout.ViewportMapping;
            LayedOutGraphic result;

            var graphicId = linePresentation.Id;
            if (!_graphics.TryGetValue(graphicId, out result))
            {
                result = new LayedOutGraphicLine(linePresentation);
                _graphics[graphicId] = result;
            }

            var line = result as LayedOutGraphicLine;
            if (line != null)
            {
                // Endpoints are mapped to device space, the width is converted to WPF units, and
                // the color to a WPF color, on every call.
                line.From = mapping.ToDevice(linePresentation.From);
                line.To = mapping.ToDevice(linePresentation.To);
                line.Width = linePresentation.Width.WpfUnits;
                line.Color = linePresentation.Color.ToWindowsMediaColor();
            }

            return line;
        }

        private LayedOutGraphic LayoutImage(IImageGraphic imagePresentation)
        {
            var mapping = _layout.ViewportMapping;
            var rect = imagePresentation.AdjustedPosition;
            var graphicId = imagePresentation.Id;
            LayedOutGraphic result;
            if (!_graphics.TryGetValue(graphicId, out result))
            {
                // The source is chosen only when the cache entry is first created. A barcode
                // graphic gets a DynamicBarcode; any other image gets null.
                IRawImageSource source = null;
                var barcodePresentation = imagePresentation as IBarcodeGraphic;
                if (barcodePresentation != null)
                {
                    source = new DynamicBarcode(barcodePresentation, barcodePresentation, _formulaEvaluator);
                }

                result = new LayedOutGraphicImage(imagePresentation, source);
                _graphics[graphicId] = result;
            }

            var image = result as LayedOutGraphicImage;
            if (image != null)
            {
                // Without an adjusted position, the location and size keep their earlier values,
                // or their defaults on a new entry.
                if (rect != null)
                {
                    // The corner goes through the precise device mapping, while width and height
                    // are converted directly to WPF units.
                    image.TopLeft = mapping.ToDevicePrecise(rect.UpperLeft());
                    image.Width = rect.Width.WpfUnits;
                    image.Height = rect.Height.WpfUnits;
                }
                // Source and matrix range are refreshed on every call, whether the entry is new or
                // cached.
                image.Source = imagePresentation.Source;
                image.MatrixRange = new MatrixRange(imagePresentation.StartRow, imagePresentation.StartCol, imagePresentation.EndRow, imagePresentation.EndCol);
            }

            return image;
        }

        public void Clear()
        {
            // Later layout calls re-create every entry, including new barcode sources.
            _graphics.Clear();
        }
    }
}
