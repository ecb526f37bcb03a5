/*
 * Immutable border value that pairs a style with a color. It is created only through RawCreate,
 * which lets CellBorders hand out shared instances for common cases. Ordering compares style first
 * and then color by its ARGB value. Equality uses the same two fields, so two distinct instances
 * with equal style and color are equal.
 */
using System;

namespace Sollavo.Runtime.Presentation
{
    internal class CellBorder : ICellBorder
    {
        public Color Color { get; private set; }
        public CellBorderStyle Style { get; private set; }

        private CellBorder(CellBorderStyle style, Color color)
        {
            Color = color;
            Style = style;
        }

        public int Size
        {
            get
            {
                return Style.Size();
            }
        }


        public int CompareTo(ICellBorder other)
        {
            if (other == null)
            {
                // With a null argument this border sorts before it, returning -1 instead of
                // throwing.
                return -1;
            }

            if (this == other)
            {
                return 0;
            }

            int result = Style.CompareTo(other.Style);
            if (result != 0)
            {
                return result;
            }

            return Color.CompareTo(other.Color);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (!(obj is ICellBorder))
            {
                return false;
            }

            return Equals((ICellBorder)obj);
        }

        public override int GetHashCode()
        {
            // The hash ORs the color's 32-bit ARGB value with the style shifted into the top byte,
            // so the style bits overlap the alpha bits. Equal borders still get equal hashes.
            return ((int)Color.Argb) | (((int)Style) << 24);
        }

        internal static ICellBorder RawCreate(CellBorderStyle style, Color color)
        {
            return new CellBorder(style, color);
        }

        #region IEquatable<ICellBorder> Members

        public bool Equals(ICellBorder other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (Equals(other.Style, Style))
            {
                return other.Color.Equals(Color);
            }

            return false;
        }

        #endregion
    }
}
