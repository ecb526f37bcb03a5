namespace Sollavo.Runtime.UI.ViewModel.Sheet.Elements
{
    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using Calculation;
    using Presentation.Layout;
    using ZXing;
    using ZXing.PDF417;
    using ZXing.PDF417.Internal;

    /// <summary>
    /// A cell whose calculated value is a barcode result. The barcode is drawn (ZXing) from the
    /// result's data into a bitmap that fills the barcode's bounds; the render targets draw that
    /// bitmap. A PDF417 barcode takes its column count and error correction level from the result.
    /// </summary>
    public class BarcodeElement : CellElementBase, IImageElement
    {
        private BarcodeResultValue _resultValue;
        private BitmapImage _bitmapImage;

        public BarcodeElement(SheetViewModel sheet, ILayedOutCell layedOutCell)
            : base(sheet, layedOutCell)
        {
        }

        /// <summary>
        /// Where the barcode is drawn, in WPF units: the cell's top-left corner plus the result's
        /// offsets, sized by the result (or by the cell where the result gives no size).
        /// </summary>
        public Rect Bounds { get; set; }

        /// <summary>
        /// The drawn barcode as a PNG-backed bitmap; null when the cell holds no barcode result.
        /// </summary>
        public BitmapImage BitmapImage
        {
            get { return _bitmapImage; }
        }

        public ImageSource Image
        {
            get { return _bitmapImage; }
            set { throw new NotSupportedException(); }
        }

        public bool PreserveAspect
        {
            get { return false; }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Reads the barcode result from the bound cell again and redraws the bitmap. Used where the
        /// element lives outside a sheet view, as when printing.
        /// </summary>
        public void RefreshBinding()
        {
            Left = LayedOutCell.ScreenLocation.Left;
            Top = LayedOutCell.ScreenLocation.Top;
            Width = LayedOutCell.ScreenLocation.Width;
            Height = LayedOutCell.ScreenLocation.Height;
            CellUpdateForDisplay();
        }

        protected override void CellUpdateForDisplay()
        {
            _resultValue = BoundElement == null ? null : BarcodeResultValue.FromVariant(BoundElement.CalculatedValue.Variant);
            if (_resultValue == null)
            {
                _bitmapImage = null;
                Bounds = new Rect(Left, Top, Width, Height);
                OnPropertyChanged("Image");
                return;
            }

            Left = Left + _resultValue.OffsetX.WpfUnits;
            Top = Top + _resultValue.OffsetY.WpfUnits;
            if (_resultValue.Width.WpfUnits != 0)
            {
                Width = _resultValue.Width.WpfUnits;
            }
            if (_resultValue.Height.WpfUnits != 0)
            {
                Height = _resultValue.Height.WpfUnits;
            }
            Bounds = new Rect(Left, Top, Width, Height);

            _bitmapImage = Draw(_resultValue, (int)Math.Ceiling(Width), (int)Math.Ceiling(Height));
            OnPropertyChanged("Image");
        }

        /// <summary>
        /// The text the barcode carries: the data array joined by the delimiter (with a closing
        /// delimiter when FinalDelim is set), or the plain data.
        /// </summary>
        internal static string GetContents(BarcodeResultValue value)
        {
            if (value.DataArray == null || value.DataArray.Count == 0)
            {
                return value.Data ?? string.Empty;
            }

            var contents = string.Join(value.Delimeter, value.DataArray);
            return value.FinalDelim ? contents + value.Delimeter : contents;
        }

        private static BitmapImage Draw(BarcodeResultValue value, int width, int height)
        {
            var contents = GetContents(value);
            if (contents.Length == 0 || width <= 0 || height <= 0)
            {
                return null;
            }

            var writer = new BarcodeWriterPixelData { Format = GetFormat(value.Type) };
            if (writer.Format == BarcodeFormat.PDF_417)
            {
                writer.Options = new PDF417EncodingOptions
                {
                    Width = width,
                    Height = height,
                    Margin = 0,
                    Dimensions = new Dimensions(value.ColCount, value.ColCount, 3, 90),
                    ErrorCorrection = (PDF417ErrorCorrectionLevel)Math.Max(0, Math.Min(8, value.Correction)),
                };
            }
            else
            {
                writer.Options = new ZXing.Common.EncodingOptions { Width = width, Height = height, Margin = 0 };
            }

            var pixels = writer.Write(contents);
            var source = BitmapSource.Create(pixels.Width, pixels.Height, 96, 96, PixelFormats.Bgra32, null, pixels.Pixels, pixels.Width * 4);

            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(source));
            var stream = new MemoryStream();
            encoder.Save(stream);
            stream.Position = 0;

            var image = new BitmapImage();
            image.BeginInit();
            image.StreamSource = stream;
            image.EndInit();
            return image;
        }

        /// <summary>
        /// PDF417 unless the type names another ZXing format (as PDF417, QR_CODE or CODE_128, case
        /// and underscores ignored).
        /// </summary>
        internal static BarcodeFormat GetFormat(string type)
        {
            if (!string.IsNullOrEmpty(type))
            {
                var wanted = type.Replace("_", string.Empty).Replace(" ", string.Empty);
                foreach (BarcodeFormat format in Enum.GetValues(typeof(BarcodeFormat)))
                {
                    if (string.Equals(format.ToString().Replace("_", string.Empty), wanted, StringComparison.OrdinalIgnoreCase))
                    {
                        return format;
                    }
                }
            }
            return BarcodeFormat.PDF_417;
        }
    }
}
