/*
 * Immutable float width and height with value equality, used by RectFloat's size-taking
 * constructors. The copy constructor, equality and hash all read the two readonly fields, so a
 * value never changes after construction.
 */
using System;
using System.Windows;

namespace Sollavo.Core.Layout
{
    /// <summary>
    /// Immutable structure containing width and height.
    /// </summary>
    public struct SizeFloat : IEquatable<SizeFloat>
    {
        private readonly float _height;
        private readonly float _width;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="width">Width.</param>
        /// <param name="height">Height.</param>
        public SizeFloat(float width, float height)
        {
            _width = width;
            _height = height;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="size">SizeFloat to copy.</param>
        public SizeFloat(SizeFloat size)
        {
            // Reads through the Width and Height properties of the source, giving the same two
            // values it holds.
            _width = size.Width;
            _height = size.Height;
        }

        /// <summary>
        /// Width.
        /// </summary>
        public float Width
        {
            get { return _width; }
        }

        /// <summary>
        /// Height.
        /// </summary>
        public float Height
        {
            get { return _height; }
        }


        public bool Equals(SizeFloat other)
        {
            // float.Equals treats NaN as equal to NaN, so a size with a NaN side still equals
            // itself and can be found again as a dictionary key.
            if (other._width.Equals(_width))
            {
                return other._height.Equals(_height);
            }
            return false;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (obj.GetType() != typeof(SizeFloat)) return false;
            return Equals((SizeFloat)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Width's hash is multiplied by 397 before the XOR with Height's, so a 2 by 3 size
                // and a 3 by 2 size combine differently; unchecked lets the product wrap.
                return (_width.GetHashCode() * 397) ^ _height.GetHashCode();
            }
        }

        public static bool operator ==(SizeFloat left, SizeFloat right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(SizeFloat left, SizeFloat right)
        {
            return !left.Equals(right);
        }
    }
}
