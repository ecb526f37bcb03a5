using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms.Common;
using ZXing;
using ZXing.PDF417;
using ZXing.PDF417.Internal;

namespace Sollavo.Runtime.Presentation.Layout
{
    /// <summary>
    /// The image source of a barcode graphic: the text of the barcode's formula, evaluated again
    /// on each Update, drawn as a PDF417 barcode (ZXing) that fills the graphic's size, with the
    /// column count and error correction level of the barcode settings. The image is PNG bytes.
    /// </summary>
    internal class DynamicBarcode : IRawImageSource
    {
        private readonly IImageGraphic _graphic;
        private readonly IBarcodeInfo _barcodeInfo;
        private readonly IContextAwareFormulaEvaluator _formulaEvaluator;
        private string _contents;

        public DynamicBarcode(IImageGraphic graphic, IBarcodeInfo barcodeInfo, IContextAwareFormulaEvaluator formulaEvaluator)
        {
            _graphic = graphic;
            _barcodeInfo = barcodeInfo;
            _formulaEvaluator = formulaEvaluator;
        }

        public byte[] Source { get; set; }

        /// <summary>
        /// A barcode follows the calculated values, so it is always dynamic.
        /// </summary>
        public bool IsDynamic => true;

        /// <summary>
        /// True when the last Update drew a barcode for other text than the one before.
        /// </summary>
        public bool HasNewSource { get; private set; }

        public void Update()
        {
            var contents = Evaluate();
            if (Source != null && contents == _contents)
            {
                HasNewSource = false;
                return;
            }

            _contents = contents;
            Source = Draw(contents);
            HasNewSource = true;
        }

        private string Evaluate()
        {
            if (string.IsNullOrEmpty(_barcodeInfo.Formula) || _formulaEvaluator == null)
            {
                return string.Empty;
            }

            Variant value = _formulaEvaluator.Evaluate(_barcodeInfo.Formula);
            return value == null || value.IsEmpty ? string.Empty : value.AsString ?? string.Empty;
        }

        private byte[] Draw(string contents)
        {
            var width = (int)Math.Ceiling(_graphic.Width.WpfUnits);
            var height = (int)Math.Ceiling(_graphic.Height.WpfUnits);
            if (contents.Length == 0 || width <= 0 || height <= 0)
            {
                return Array.Empty<byte>();
            }

            var options = new PDF417EncodingOptions
            {
                Width = width,
                Height = height,
                Margin = 0,
                ErrorCorrection = (PDF417ErrorCorrectionLevel)Math.Max(0, Math.Min(8, _barcodeInfo.Correction)),
            };
            if (_barcodeInfo.ColCount > 0)
            {
                options.Dimensions = new Dimensions(_barcodeInfo.ColCount, _barcodeInfo.ColCount, 3, 90);
            }

            var writer = new BarcodeWriterPixelData { Format = BarcodeFormat.PDF_417, Options = options };
            var pixels = writer.Write(contents);
            var bitmap = BitmapSource.Create(pixels.Width, pixels.Height, 96, 96, PixelFormats.Bgra32, null, pixels.Pixels, pixels.Width * 4);

            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (var stream = new MemoryStream())
            {
                encoder.Save(stream);
                return stream.ToArray();
            }
        }
    }
}
