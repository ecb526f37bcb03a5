using System;

namespace Sollavo.Core.Layout
{
    /// <summary>
    /// Immutable structure containing coordinates.
    /// </summary>
    public struct RectFloat : IEquatable<RectFloat>
    {
        private readonly float _height;
        private readonly float _width;
        private readonly float _x;
        private readonly float _y;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="x">X coordinate.</param>
        /// <param name="y">Y coordinate.</param>
        /// <param name="width">Width.</param>
        /// <param name="height">Height.</param>
        public RectFloat(float x, float y, float width, float height)
        {
            _x = x;
            _y = y;
            _width = width;
            _height = height;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="x">X coordinate.</param>
        /// <param name="y">Y coordinate.</param>
        /// <param name="size">Size.</param>
        public RectFloat(float x, float y, SizeFloat size)
            : this()
        {
            _x = x;
            _y = y;
            _width = size.Width;
            _height = size.Height;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="point">Point.</param>
        /// <param name="size">Size.</param>
        public RectFloat(PointFloat point, SizeFloat size)
            : this()
        {
            _x = point.X;
            _y = point.Y;
            _width = size.Width;
            _height = size.Height;
        }

        /// <summary>
        /// The top coordinate of the rectangle in some 
        /// unspecified unit.
        /// </summary>
        public float Top
        {
            get { return _y; }
        }

        /// <summary>
        /// The left-most coordinate of the rectangle in some 
        /// unspecified unit.
        /// </summary>
        public float Left
        {
            get { return _x; }
        }

        /// <summary>
        /// The width of the rectangle in some unspecified
        /// unit.
        /// </summary>
        public float Width
        {
            get { return _width; }
        }

        /// <summary>
        /// The height of the rectangle in some unspecified
        /// unit.
        /// </summary>
        public float Height
        {
            get { return _height; }
        }

        /// <summary>
        /// The X coordinate of TopLeft in some unspecified
        /// unit.
        /// </summary>
        public float X
        {
            get { return _x; }
        }

        /// <summary>
        /// The Y coordinate of TopLeft in some unspecified
        /// unit.
        /// </summary>
        public float Y
        {
            get { return _y; }
        }

        /// <summary>
        /// Exact comparison of all four fields; rectangles that differ by rounding are unequal.
        /// </summary>
        public bool Equals(RectFloat other)
        {
            if (other.Top.Equals(Top))
            {
                if (other.Left.Equals(Left))
                {
                    if (other.Width.Equals(Width))
                    {
                        return other.Height.Equals(Height);
                    }
                }
            }
            return false;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (obj.GetType() != typeof(RectFloat)) return false;
            return Equals((RectFloat)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Fields are folded in the same order Equals checks them, so equal rectangles hash
                // alike.
                int result = Top.GetHashCode();
                result = (result * 397) ^ Left.GetHashCode();
                result = (result * 397) ^ Width.GetHashCode();
                result = (result * 397) ^ Height.GetHashCode();
                return result;
            }
        }

        public static bool operator ==(RectFloat left, RectFloat right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(RectFloat left, RectFloat right)
        {
            return !left.Equals(right);
        }
    }
}
