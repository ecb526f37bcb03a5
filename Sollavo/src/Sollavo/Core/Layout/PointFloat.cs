/*
 * Holds an immutable pair of float coordinates with value equality, so points can be compared
 * directly or used as dictionary or set keys; the constructor is the only way to set them.
 */
using System;
using System.Windows;

namespace Sollavo.Core.Layout
{
    /// <summary>
    /// Immutable structure containing X and Y coordinates.
    /// </summary>
    public struct PointFloat : IEquatable<PointFloat>
    {
        private readonly float _x;
        private readonly float _y;

        public PointFloat(float x, float y)
        {
            _x = x;
            _y = y;
        }

        /// <summary>
        /// X coordinate.
        /// </summary>
        public float X
        {
            get { return _x; }
        }

        /// <summary>
        /// Y coordinate.
        /// </summary>
        public float Y
        {
            get { return _y; }
        }


        public bool Equals(PointFloat other)
        {
            // Compares with float.Equals rather than ==, so two points whose coordinates are NaN
            // still count as equal; Y is checked only when X matches.
            if (other._x.Equals(_x))
            {
                return other._y.Equals(_y);
            }
            return false;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (obj.GetType() != typeof(PointFloat)) return false;
            return Equals((PointFloat)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // X's hash is multiplied by 397 before the XOR with Y's, so (1, 2) and (2, 1)
                // combine differently; unchecked lets the product wrap instead of throwing.
                return (_x.GetHashCode() * 397) ^ _y.GetHashCode();
            }
        }

        public static bool operator ==(PointFloat left, PointFloat right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(PointFloat left, PointFloat right)
        {
            return !left.Equals(right);
        }
    }
}
