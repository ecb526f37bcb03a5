/*
 * Pairs two Dimension values as a width and height with value equality. Unlike the float-based
 * size, its fields can be reassigned through the Width and Height setters, and equality and
 * hashing read those fields directly.
 */
using System;
using System.Windows;

namespace Sollavo.Core.Layout
{
    /// <summary>
    /// Structure containing two <see cref="Dimension"/> values.
    /// </summary>
    public struct SizeDimension : IEquatable<SizeDimension>
    {
        private Dimension _height;
        private Dimension _width;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="width">Width.</param>
        /// <param name="height">Height.</param>
        public SizeDimension(Dimension width, Dimension height)
        {
            _width = width;
            _height = height;
        }

        /// <summary>
        /// Width.
        /// </summary>
        public Dimension Width
        {
            get { return _width; }
            // Setting through a copy leaves the original alone: a SizeDimension read from a
            // property or list element is a separate value, so changing Width there changes only
            // that copy.
            set { _width = value; }
        }

        /// <summary>
        /// Height.
        /// </summary>
        public Dimension Height
        {
            get { return _height; }
            set { _height = value; }
        }


        public bool Equals(SizeDimension other)
        {
            // Uses the Dimension == operator on both fields, width first.
            return other._width == _width && other._height == _height;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (obj.GetType() != typeof(SizeDimension)) return false;
            return Equals((SizeDimension)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Hashes each Dimension's FullPrecision value, combined with the 397 multiplier;
                // unchecked lets the product wrap on overflow instead of throwing.
                int result = _width.FullPrecision;
                result = (result * 397) ^ _height.FullPrecision;
                return result;
            }
        }

        public static bool operator ==(SizeDimension left, SizeDimension right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(SizeDimension left, SizeDimension right)
        {
            return !left.Equals(right);
        }

        /// <summary>
        /// Same result as calling the constructor with the two values.
        /// </summary>
        public static SizeDimension Create(Dimension width, Dimension height)
        {
            return new SizeDimension(width, height);
        }
    }
}
