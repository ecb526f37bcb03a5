/*
 * Draws a string inside the inherited rectangle, vertically centred. Changes to Text or Brush go
 * through static callbacks to virtual hooks, which drop the cached FormattedText. The
 * FormattedText getter rebuilds it from Text, Typeface, Size, Brush, alignment and any Runs, and
 * computes the draw position at the same time. Render draws the base shape, then the text at that
 * position, and does nothing when not visible. Typeface, Size, TextAlignment and Runs are plain
 * properties, so changing them alone does not trigger a rebuild.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

using Prism.Events;

namespace Sollavo.Runtime.Controls.Primitives
{
    public class RenderableText : RenderableRectangle
    {
        /// <summary>
        /// Defaults to the empty string. Its coercion and change callbacks forward to the virtual
        /// overloads below, which subclasses may override.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(RenderableText), new UIPropertyMetadata("", OnTextChanged, OnCoerceText));

        public static readonly DependencyProperty BrushProperty = DependencyProperty.Register(
            "Brush", typeof(Brush), typeof(RenderableText), new UIPropertyMetadata(Brushes.Black, OnBrushChanged, OnCoerceBrush));

        private FormattedText _formattedText;

        /// <summary>
        /// Box whose top-left is where the text is drawn. Only the FormattedText getter sets it.
        /// </summary>
        private Rect _posRect;

        public Typeface Typeface
        {
            get;
            set;
        }

        public double Size
        {
            get;
            set;
        }

        public TextAlignment TextAlignment
        {
            get;
            set;
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Returns the value unchanged when the object is not a RenderableText; otherwise the
        /// virtual overload decides.
        /// </summary>
        private static object OnCoerceText(DependencyObject o, object value)
        {
            var renderableText = o as RenderableText;

            if (renderableText == null)
                return value;

            return renderableText.OnCoerceText((string)value);
        }

        private static void OnTextChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var renderableText = o as RenderableText;

            if (renderableText != null)
                renderableText.OnTextChanged((string)e.OldValue, (string)e.NewValue);
        }

        protected virtual object OnCoerceText(string value)
        {
            return value;
        }

        protected virtual void OnTextChanged(string oldValue, string newValue)
        {
            this._formattedText = null;
        }

        public Brush Brush
        {
            get { return (Brush)GetValue(BrushProperty); }
            set { SetValue(BrushProperty, value); }
        }

        private static object OnCoerceBrush(DependencyObject o, object value)
        {
            var renderableText = o as RenderableText;

            if (renderableText == null)
                return value;

            return renderableText.OnCoerceBrush((Brush)value);
        }

        private static void OnBrushChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var renderableText = o as RenderableText;

            if (renderableText != null)
                renderableText.OnBrushChanged((Brush)e.OldValue, (Brush)e.NewValue);
        }

        protected virtual object OnCoerceBrush(Brush value)
        {
            return value;
        }

        protected virtual void OnBrushChanged(Brush oldValue, Brush newValue)
        {
            this._formattedText = null;
        }

        /// <summary>
        /// Per-range overrides of brush, typeface and size, applied by Start and Length on top of
        /// the base formatting.
        /// </summary>
        public TextRun[] Runs
        {
            get;
            set;
        }


        public FormattedText FormattedText
        {
            get
            {
                // Built lazily and cached, and _posRect is set here as well. Only a Text or Brush
                // change clears the cache.
                if (this._formattedText == null)
                {
                    this._formattedText = new FormattedText(this.Text, System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, this.Typeface, this.Size, this.Brush);
                    this._formattedText.TextAlignment = TextAlignment;
                    // Limits the text to the rectangle's height, so lines that don't fit are cut
                    // off.
                    this._formattedText.MaxTextHeight = this.Rect.Height;

                    if (Runs != null && Runs.Length > 0)
                    {
                        foreach (var r in Runs)
                        {
                            _formattedText.SetForegroundBrush(r.Brush, r.Start, r.Length);
                            _formattedText.SetFontTypeface(r.Typeface, r.Start, r.Length);
                            _formattedText.SetFontSize(r.Size, r.Start, r.Length);
                        }
                    }

                    // Half the gap between the box height and the text height. For example, a
                    // 30-high rect with 18-high text gives 6, and inflating by -1 and -6 moves the
                    // top-left 1 in and 6 down, which centres the text vertically.
                    var fixH = System.Math.Abs((this.Rect.Height - this._formattedText.Height)/ 2);
                    _posRect = Rect.Inflate(Rect, -1, -fixH);
                }

                return this._formattedText;
            }
        }

        public override void Render(DrawingContext dc)
        {
            if (this.Visibility != Visibility.Visible)
                return;

            base.Render(dc);

            // The FormattedText argument is evaluated before _posRect.TopLeft, so a rebuild has
            // set _posRect before it is read.
            dc.DrawText(this.FormattedText, _posRect.TopLeft);
        }
    }
}
