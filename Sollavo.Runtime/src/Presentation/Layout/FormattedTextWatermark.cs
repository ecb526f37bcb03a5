/*
 * Sizes a watermark text so it fits inside a window rectangle and positions it there, optionally
 * tilted along the window's diagonal. The constructor first measures the text at the model size.
 * It derives a fitted font size from that measurement's aspect ratio and re-creates the text at
 * that size. It then builds a rotation about the window center and a translation by half the
 * text's size. The private helpers supply the diagonal angle and the longest straight run that
 * fits in the window at a given angle.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace Sollavo.Runtime.Presentation.Layout
{
    public class FormattedTextWatermark
    {
        public FormattedTextWatermark(LayedOutTextWatermark watermark, Brush brush, int modelTextSize, Rect window)
        {
            Watermark = watermark;
            Brush = brush;
            Window = window;
            var sheetSize = window.Size;
         
            Typeface = new Typeface(new FontFamily(watermark.Format.Family), FontStyles.Normal, FontWeight.FromOpenTypeWeight(watermark.Format.Weight), FontStretch.FromOpenTypeStretch(watermark.Format.Stretch));
            // This first FormattedText is used only for measuring. Its width-to-height ratio at
            // modelTextSize is what ComputeMaxTextHeight scales.
            FormattedText = new FormattedText(watermark.Text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, Typeface, modelTextSize, brush);

            var angle = watermark.Orientation;
            var textSize = new Size(FormattedText.Width, FormattedText.Height);

            // Any positive orientation is replaced by the window diagonal's angle; zero or
            // negative orientations are kept as given. For example, an 800 by 600 window gives
            // atan(0.75), about 36.87 degrees.
            if (angle > 0)
            {
                angle = ComputeAngle(sheetSize);
            }

            // Fitted size for the 800 by 600 window at 36.87 degrees: cos 0.8 and sin 0.6 give
            // min(1000, 1000) = 1000, half is 500. A 200 by 50 measured text then gets 50 / 200 *
            // 500 = 125.
            TextSize = ComputeMaxTextHeight(angle, textSize, sheetSize);

            FormattedText = new FormattedText(watermark.Text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, Typeface, TextSize, brush);

            //The center of the area where we want to draw the text
            var textLocation = new Point(sheetSize.Width / 2.0 + window.Left, sheetSize.Height / 2.0 + window.Top);

            // The angle is negated because a positive WPF RotateTransform turns clockwise on a
            // y-down surface. Negating it makes the text rise from left to right.
            RotateTransform = new RotateTransform(-angle, textLocation.X, textLocation.Y);

            //we changed the size of the text so we need to compute the x and y
            var left = -(FormattedText.Width / 2.0);
            var top = -(FormattedText.Height / 2.0);
            TranslateTransform = new TranslateTransform(left, top);
        }

        public double TextSize { get; private set; }
        public Typeface Typeface { get; private set; }
        public FormattedText FormattedText { get; private set; }
        public RotateTransform RotateTransform { get; private set; }
        public TranslateTransform TranslateTransform { get; private set; }
        public LayedOutTextWatermark Watermark { get; private set; }
        public Brush Brush { get; private set; }
        public Rect Window { get; private set; }

        private double ComputeAngle(Size windowSize)
        {
            // Returns degrees. With a zero width and a positive height, the division is infinite
            // and the result is 90.
            var angle = Math.Atan(windowSize.Height / windowSize.Width) * (180 / Math.PI);

            return angle;
        }

        private double ComputeMaxTextHeight(double angle, Size textSize, Size windowSize)
        {
            // Only half of the fitting length is allowed for the text's width.
            var maxWidth = 0.5 * GetMaxTriangleWidth(angle, windowSize.Width, windowSize.Height);
            // Keeps the measured height-to-width ratio and rounds to one decimal place.
            var textHeight = Math.Round(Math.Abs(textSize.Height) / textSize.Width * maxWidth, 1);

            return textHeight;
        }

        private double GetMaxTriangleWidth(double angle, double width, double height)
        {
            var cosAngle = Math.Abs(Math.Cos(angle * Math.PI / 180.0));
            var sinAngle = Math.Abs(Math.Sin(angle * Math.PI / 180.0));

            // Near 90 or 0 degrees, only one dimension limits the length. These branches avoid
            // dividing by a cosine or sine close to zero.
            if (cosAngle < 0.01) //angle is 90 Degree
                return height;

            if (sinAngle < 0.01) //angle is 0 Degree
                return width;

            // Otherwise the length is bounded by whichever pair of window edges the slanted line
            // reaches first.
            return Math.Min(width / cosAngle, height / sinAngle);
        }
    }
}
