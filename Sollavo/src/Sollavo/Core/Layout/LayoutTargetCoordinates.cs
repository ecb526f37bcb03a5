namespace Sollavo.Core.Layout
{
    /// <summary>
    /// Immutable structure containing a model (paper) and device (printer) coordinate system.
    /// </summary>
    public class LayoutTargetCoordinates : ILayoutTargetCoordinates
    {
        /// <summary>
        /// Both mappings are kept as given and exposed read-only; null is not checked.
        /// </summary>
        private readonly IViewportMapping _paperCoordinates;
        private readonly IViewportMapping _printableCoordinates;

        public LayoutTargetCoordinates(IViewportMapping paperCoordinates, IViewportMapping printableCoordinates)
        {
            _paperCoordinates = paperCoordinates;
            _printableCoordinates = printableCoordinates;
        }

        /// <summary>
        /// Mapping between paper dimensions and paper pixels.
        /// </summary>
        public IViewportMapping PaperCoordinates
        {
            get { return _paperCoordinates; }
        }

        /// <summary>
        /// Mapping between printable area inside margins and pixels.
        /// </summary>
        public IViewportMapping PrintableCoordinates
        {
            get { return _printableCoordinates; }
        }

        /// <summary>
        /// Creates pixels related to paper size and zero margins.
        /// </summary>
        /// <param name="paperWidth">Paper width in pixels.</param>
        /// <param name="paperHeight">Paper height in pixels.</param>
        /// <param name="xDpi">DPI in x-direction.</param>
        /// <param name="yDpi">DPI in y-direction.</param>
        /// <returns>Layout target coordinates with margins == paper size.</returns>
        public static ILayoutTargetCoordinates Create(int paperWidth, int paperHeight, int xDpi, int yDpi)
        {
            // Zero margins: the printable area is the whole sheet, starting at the origin.
            return Create(paperWidth, paperHeight, new RectInt(0, 0, paperWidth, paperHeight), xDpi, yDpi);
        }

        /// <summary>
        /// Creates pixels related to a paper area offset by the given left and top margins.
        /// </summary>
        /// <param name="paperLeft">Left offset of the printable area in pixels.</param>
        /// <param name="paperTop">Top offset of the printable area in pixels.</param>
        /// <param name="paperWidth">Paper width in pixels.</param>
        /// <param name="paperHeight">Paper height in pixels.</param>
        /// <param name="xDpi">DPI in x-direction.</param>
        /// <param name="yDpi">DPI in y-direction.</param>
        /// <returns>Layout target coordinates with the printable area at the given offset.</returns>
        public static ILayoutTargetCoordinates Create(int paperLeft, int paperTop, int paperWidth, int paperHeight, int xDpi, int yDpi)
        {
            // The paper is grown by the offsets so the printable area of paperWidth by paperHeight
            // fits at (paperLeft, paperTop); e.g. left 50, width 800 gives a paper width of 850.
            RectInt totalArea = new RectInt(0, 0, paperWidth + paperLeft, paperHeight + paperTop);
            // Pixels are turned into dimensions with the given DPI, so both mappings of the pair
            // describe the same area in device and model units.
            RectDimension totalAreaDim = totalArea.ConvertToDimension(PixelScale.Create(xDpi), PixelScale.Create(yDpi));
            RectInt printableArea = new RectInt(paperLeft, paperTop, paperWidth, paperHeight);
            RectDimension printableAreaDim = printableArea.ConvertToDimension(PixelScale.Create(xDpi), PixelScale.Create(yDpi));
            var paperMapping = new ViewportMapping { DeviceViewport = totalArea, ModelViewport = totalAreaDim };
            var printableMapping = new ViewportMapping { DeviceViewport = printableArea, ModelViewport = printableAreaDim };
            return new LayoutTargetCoordinates(paperMapping, printableMapping);
        }

        /// <summary>
        /// Creates pixels and dimensions related to paper size and zero margins.
        /// </summary>
        /// <param name="paperWidth">Paper width.</param>
        /// <param name="paperHeight">Paper height.</param>
        /// <param name="xDpi">DPI in x-direction.</param>
        /// <param name="yDpi">DPI in y-direction.</param>
        /// <returns>Layout target coordinates with margins == paper size.</returns>
        public static ILayoutTargetCoordinates Create(Dimension paperWidth, Dimension paperHeight, int xDpi, int yDpi)
        {
            // Zero margins: the printable rectangle is built from the paper size alone.
            return Create(paperWidth, paperHeight, new RectDimension(paperWidth, paperHeight), xDpi, yDpi);
        }

        /// <summary>
        /// Creates pixels and dimensions.
        /// </summary>
        /// <param name="paperWidth">Paper width in pixels.</param>
        /// <param name="paperHeight">Paper height in pixels.</param>
        /// <param name="printableArea">Printable area inside margins.</param>
        /// <param name="xDpi">DPI in x-direction.</param>
        /// <param name="yDpi">DPI in y-direction.</param>
        /// <returns>Layout target coordinates with paper size and given margins.</returns>
        public static ILayoutTargetCoordinates Create(int paperWidth, int paperHeight, RectInt printableArea, int xDpi, int yDpi)
        {
            RectInt totalArea = new RectInt(0, 0, paperWidth, paperHeight);
            RectDimension totalAreaDim = totalArea.ConvertToDimension(PixelScale.Create(xDpi), PixelScale.Create(yDpi));
            // The printable area is taken as given, so it is not checked against the paper bounds.
            RectInt printableAreaPixels = printableArea;
            RectDimension printableAreaDim = printableAreaPixels.ConvertToDimension(PixelScale.Create(xDpi), PixelScale.Create(yDpi));

            var paperMapping = new ViewportMapping { DeviceViewport = totalArea, ModelViewport = totalAreaDim };
            var printableMapping = new ViewportMapping { DeviceViewport = printableAreaPixels, ModelViewport = printableAreaDim };
            return new LayoutTargetCoordinates(paperMapping, printableMapping);
        }

        /// <summary>
        /// Creates pixels and dimensions.
        /// </summary>
        /// <param name="paperWidth">Paper width.</param>
        /// <param name="paperHeight">Paper height.</param>
        /// <param name="printableArea">Printable area inside margins.</param>
        /// <param name="xDpi">DPI in x-direction.</param>
        /// <param name="yDpi">DPI in y-direction.</param>
        /// <returns>Layout target coordinates with paper size and given margins.</returns>
        public static ILayoutTargetCoordinates Create(Dimension paperWidth, Dimension paperHeight, RectDimension printableArea, int xDpi, int yDpi)
        {
            RectDimension totalAreaDim = new RectDimension(paperWidth, paperHeight);
            // Here dimensions are the source and pixels are derived, the reverse of the integer
            // overloads; the result depends on how ConvertToPixels rounds.
            RectInt totalArea = totalAreaDim.ConvertToPixels(PixelScale.Create(xDpi), PixelScale.Create(yDpi));
            RectDimension printableAreaDim = printableArea;
            RectInt printableAreaPixels = printableAreaDim.ConvertToPixels(PixelScale.Create(xDpi), PixelScale.Create(yDpi));

            var paperMapping = new ViewportMapping { DeviceViewport = totalArea, ModelViewport = totalAreaDim };
            var printableMapping = new ViewportMapping { DeviceViewport = printableAreaPixels, ModelViewport = printableAreaDim };
            return new LayoutTargetCoordinates(paperMapping, printableMapping);
        }
    }
}
