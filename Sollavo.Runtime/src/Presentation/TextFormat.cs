/*
 * Describes the font a text is drawn with: weight and stretch as OpenType values, size, family,
 * italic, underline, strikethrough and color. Every value except Family is fixed at construction.
 * Equals compares all eight values, GetHashCode combines the same eight, and ordering is delegated
 * to TextFormatComparer. DefaultFormat and WatermarkPrintDefaultFormat are built from the static
 * defaults declared above them.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Sollavo.Core;
using Sollavo.Core.Layout;
using Sollavo.Runtime.Presentation.Delta;

namespace Sollavo.Runtime.Presentation
{
    public class TextFormat : IComparable<TextFormat>, IEquatable<TextFormat>
    {
        /// <summary>
        /// These defaults are public and writable, but DefaultFormat reads them once during static
        /// initialization, so assigning them later does not change DefaultFormat.
        /// </summary>
        public static int DefaultWeight = FontWeights.Normal.ToOpenTypeWeight();
        public static Dimension DefaultSize = Dimension.FromPoints(9.0);
        public static string DefaultFamily = "Arial";
        public static int DefaultStretch = FontStretches.Normal.ToOpenTypeStretch();

        public static Color DefaultTextColor = Colors.Black.ToRuntimePresentationColor();

        /// <summary>
        /// Declared after the defaults it reads, which static initialization in textual order
        /// requires.
        /// </summary>
        public static TextFormat DefaultFormat = new TextFormat(
            DefaultWeight,
            DefaultSize,
            DefaultFamily,
            false,
            false,
            false,
            DefaultStretch,
            DefaultTextColor);

        /// <summary>
        /// Bold at 12 points, with the default family and stretch.
        /// </summary>
        public static TextFormat WatermarkPrintDefaultFormat = new TextFormat(
            FontWeights.Bold.ToOpenTypeWeight(),
            Dimension.FromPoints(12.0),
            DefaultFamily,
            false,
            false,
            false,
            DefaultStretch,
            Color.FromRgb(0x969696u));


        private readonly bool _italic;
        private readonly Dimension _size;
        private readonly int _stretch;
        private readonly bool _strikethrough;
        private readonly Color _textColor;
        private readonly bool _underline;
        private readonly int _weight;

        public TextFormat(int weight, Dimension size, string family, bool italic, bool underline,
            bool strikethrough, int stretch, Color textColor)
        {
            _weight = weight;
            _textColor = textColor;
            _stretch = stretch;
            _strikethrough = strikethrough;
            _underline = underline;
            _italic = italic;
            Family = family;
            _size = size;
        }

        public int Weight
        {
            get { return _weight; }
        }

        public Dimension Size
        {
            get { return _size; }
        }


        /// <summary>
        /// The only writable value. Because Equals and GetHashCode read it, changing Family on an
        /// instance stored as a dictionary key or in a hashed cache makes that instance unfindable.
        /// ResolveFontIssuesAndGetCorrectedSize writes it.
        /// </summary>
        public string Family { get; set; }

        public bool Italic
        {
            get { return _italic; }
        }

        public bool Underline
        {
            get { return _underline; }
        }

        public bool Strikethrough
        {
            get { return _strikethrough; }
        }

        public int Stretch
        {
            get { return _stretch; }
        }

        public Color TextColor
        {
            get { return _textColor; }
        }

        public int CompareTo(TextFormat other)
        {
            return TextFormatComparer.Default.Compare(this, other);
        }

        public bool Equals(TextFormat other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            // Family goes through object.Equals, so two null families count as equal here.
            return other.Weight == Weight && other.Size.Equals(Size) && Equals(other.Family, Family) &&
                   other.Italic.Equals(Italic) && other.Underline.Equals(Underline) &&
                   other.Strikethrough.Equals(Strikethrough) && other.Stretch == Stretch &&
                   other.TextColor.Equals(TextColor);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // Requires an exact type match, so an instance of a derived type never equals a
            // TextFormat through this overload.
            if (obj.GetType() != typeof (TextFormat))
                return false;
            return Equals((TextFormat) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = Weight;
                // Each step multiplies by 397 and XORs in the next value; unchecked lets the
                // multiplication wrap on overflow instead of throwing.
                hashCode = (hashCode*397) ^ Size.GetHashCode();
                hashCode = (hashCode*397) ^ (Family != null ? Family.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ Italic.GetHashCode();
                hashCode = (hashCode*397) ^ Underline.GetHashCode();
                hashCode = (hashCode*397) ^ Strikethrough.GetHashCode();
                hashCode = (hashCode*397) ^ Stretch;
                hashCode = (hashCode*397) ^ TextColor.GetHashCode();
                return hashCode;
            }
        }
    }
}
