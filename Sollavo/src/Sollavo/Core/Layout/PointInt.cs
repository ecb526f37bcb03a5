/*
 * An integer point used for pixel positions, with value equality over X and Y. Equals(object)
 * returns false for null and for any boxed type other than PointInt. The hash mixes X times 397
 * with Y, so (1, 2) hashes to 399 and (2, 1) to 795.
 */
using System;

namespace Sollavo.Core.Layout
{
	/// <summary>
	/// Generic pixel point, e.g. model or screen
	/// </summary>
	public struct PointInt : IEquatable<PointInt>
	{
		private int _x;
		private int _y;

		public PointInt(int x, int y)
		{
			_x = x;
			_y = y;
		}

		public PointInt(PointInt point)
		{
			_x = point.X;
			_y = point.Y;
		}

		#region key properties

		public int X { get { return _x; } set { _x = value; } }
		public int Y { get { return _y; } set { _y = value; } }
		#endregion

		public bool Equals( PointInt other )
		{
			return other._x == _x &&
				   other._y == _y;
		}

		public override bool Equals( object obj )
		{
			if (obj == null)
				return false;

			if (obj.GetType() != typeof(PointInt))
				return false;

			return Equals((PointInt)obj);
		}

		public override int GetHashCode()
		{
			return (_x * 397) ^ _y;
		}

		public static bool operator ==( PointInt left, PointInt right )
		{
			return left.Equals(right);
		}

		public static bool operator !=( PointInt left, PointInt right )
		{
			return !left.Equals(right);
		}

        public override string ToString()
        {
            return "PointInt(X:{0}, Y:{1})".FormatWith(_x, _y);
        }
    }
}
