/*
 * Holds one immutable set of cell formatting: alignment, wrapping, the four borders and a fill
 * pattern with two colors. An instance is built from defaults, as a copy of another ICellFormat,
 * or from explicit values, and CellFormatCache assigns each stored copy its table position through
 * SetIndex. Ordering and equality here go through CellFormatComparer, while the cache deduplicates
 * with CellFormatEqualityComparer. Both hash through ComputeHashCode.
 */
using System.Windows;

namespace Sollavo.Runtime.Presentation.Standard
{
    public class CellFormat : ICellFormat
    {
        private readonly VerticalAlignment _verticalAlignment;
        private readonly HorizontalAlignment _horizontalAlignment;
        private readonly Color _patternBackgroundColor;
        private readonly Color _patternForegroundColor;
        private readonly CellPatternStyle _patternStyle;
        private readonly ICellBorder _rightBorder;
        private readonly ICellBorder _topBorder;
        private readonly ICellBorder _bottomBorder;
        private readonly ICellBorder _leftBorder;
        private readonly bool _wordWrap;
        private readonly bool _ocrAlignment;
        private readonly bool _ignoreBackgroundForPrint;
        /// <summary>
        /// Stays -1 until a cache assigns a position, so formats built directly, DefaultCellFormat
        /// included, report Index -1.
        /// </summary>
        private int _index = -1;

        /// <summary>
        /// Pattern colors used when no other format is given.
        /// </summary>
        public static readonly Color DefaultForegroundColor = Color.Black;
        public static readonly Color DefaultBackgroundColor = Color.White;

        public static readonly HorizontalAlignment DefaultHorizontalAlignment = HorizontalAlignment.General;
        public static readonly VerticalAlignment DefaultVerticalAlignment = VerticalAlignment.Bottom;
        /// <summary>
        /// Static initializers run in textual order, so the default colors and alignments above are
        /// already set when this constructor reads them; moving this line above them would give the
        /// default format zero-valued colors and alignments.
        /// </summary>
        public static readonly ICellFormat DefaultCellFormat = new CellFormat();

        /// <summary>
        /// With null, every field gets the defaults declared above. Otherwise every property of
        /// other is copied, border references included, but not its Index, so a copy starts at -1
        /// even when other came from a cache.
        /// </summary>
        internal CellFormat(ICellFormat other = null)
        {
            if (other == null)
            {
                _wordWrap = false;
                _ocrAlignment = false;
                _ignoreBackgroundForPrint = false;
                _leftBorder = CellBorders.None;
                _bottomBorder = CellBorders.None;
                _topBorder = CellBorders.None;
                _rightBorder = CellBorders.None;
                _patternStyle = CellPatternStyle.None;
                _patternForegroundColor = DefaultForegroundColor;
                _patternBackgroundColor = DefaultBackgroundColor;
                _horizontalAlignment = DefaultHorizontalAlignment;
                _verticalAlignment = DefaultVerticalAlignment;
            }
            else
            {
                _wordWrap = other.WordWrap;
                _ocrAlignment = other.OcrAlignment;
                _ignoreBackgroundForPrint = other.IgnoreBackgroundForPrint;
                _leftBorder = other.LeftBorder;
                _bottomBorder = other.BottomBorder;
                _topBorder = other.TopBorder;
                _rightBorder = other.RightBorder;
                _patternStyle = other.PatternStyle;
                _patternForegroundColor = other.PatternForegroundColor;
                _patternBackgroundColor = other.PatternBackgroundColor;
                _horizontalAlignment = other.HorizontalAlignment;
                _verticalAlignment = other.VerticalAlignment;
            }
        }

        /// <summary>
        /// Borders are taken in the order top, left, bottom, right, which differs from the field
        /// declarations, so callers must pass them in that order; Index is left at -1.
        /// </summary>
        internal CellFormat(HorizontalAlignment horizontalAlignment,
            VerticalAlignment verticalAlignment,
            bool wordWrap,
            bool ocrAlign,
            bool ignoreBackgroundForPrint,
            ICellBorder topBorder,
            ICellBorder leftBorder,
            ICellBorder bottomBorder, 
            ICellBorder rightBorder,
            CellPatternStyle patternStyle,
            Color patternForegroundColor,
            Color patternBackgroundColor)
        {
            _horizontalAlignment = horizontalAlignment;
            _verticalAlignment = verticalAlignment;
            _wordWrap = wordWrap;
            _ocrAlignment = ocrAlign;
            _ignoreBackgroundForPrint = ignoreBackgroundForPrint;
            _topBorder = topBorder;
            _leftBorder = leftBorder;
            _bottomBorder = bottomBorder;
            _rightBorder = rightBorder;
            _patternStyle = patternStyle;
            _patternForegroundColor = patternForegroundColor;
            _patternBackgroundColor = patternBackgroundColor;
        }

        /// <summary>
        /// Called by CellFormatCache with the table position the format is about to take, so
        /// GetFormatByIndex(Index) returns this instance.
        /// </summary>
        internal void SetIndex(int idx)
        {
            _index = idx;
        }

        public int Index
        {
            get { return _index; }
        }

        public HorizontalAlignment HorizontalAlignment
        {
            get { return _horizontalAlignment; }
        }

        public VerticalAlignment VerticalAlignment
        {
            get { return _verticalAlignment; }
        }

        public bool WordWrap
        {
            get { return _wordWrap; }
        }

        public bool OcrAlignment
        {
            get { return _ocrAlignment; }
        }

        public bool IgnoreBackgroundForPrint
        {
            get { return _ignoreBackgroundForPrint; }
        }

        public Color PatternBackgroundColor
        {
            get { return _patternBackgroundColor; }
        }

        public Color PatternForegroundColor
        {
            get { return _patternForegroundColor; }
        }

        public CellPatternStyle PatternStyle
        {
            get { return _patternStyle; }
        }

        public ICellBorder LeftBorder
        {
            get { return _leftBorder; }
        }

        public ICellBorder RightBorder
        {
            get { return _rightBorder; }
        }

        public ICellBorder TopBorder
        {
            get { return _topBorder; }
        }

        public ICellBorder BottomBorder
        {
            get { return _bottomBorder; }
        }

        public int CompareTo(ICellFormat other)
        {
            // Delegates to the shared CellFormatComparer, so this method and any other code using
            // that comparer order formats the same way.
            return CellFormatComparer.Default.Compare(this, other);
        }

        public bool Equals(ICellFormat other)
        {
            return CompareTo(other) == 0;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Any ICellFormat implementation may match, not only CellFormat.
            if (!(obj is ICellFormat)) return false;
            return Equals((ICellFormat) obj);
        }
        
        public override int GetHashCode()
        {
           // ComputeHashCode is the same extension CellFormatEqualityComparer uses, so this hash
           // agrees with the one the cache's dictionary sees.
           return this.ComputeHashCode();
        }
    }
}
