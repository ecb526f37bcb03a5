using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Sollavo.Core.Layout
{
	/// <summary>
	/// Not a ValueType because it is an Math-ish vector.
	/// (instance) method for addition, scaling, etc., is appropriate
	/// rather than operators because it isn't really a value type.
	/// Signed because we need to be able to detect things moved outside the visible screen
	/// in the upper left corner (and because we need subtraction).
	/// </summary>
	[DebuggerDisplay("PointDimension(X:{X} Y:{Y})")]
    [DataContract]
	public class PointDimension : IEquatable<PointDimension>
	{
		/// <summary>
		/// One shared instance. X and Y are settable, so any change to it is seen by every user of
		/// Invalid.
		/// </summary>
		public static readonly PointDimension Invalid = new PointDimension();

		/// <summary>
		/// Both coordinates start as Dimension.Invalid, so an object initialiser that sets only X
		/// leaves Y invalid.
		/// </summary>
		public PointDimension()
		{
			X = Dimension.Invalid;
			Y = Dimension.Invalid;
		}

		public PointDimension(Dimension x, Dimension y)
			: this()
		{
			X = x;
			Y = y;
		}

		public PointDimension(PointDimension point)
			: this()
		{
			X = point.X;
			Y = point.Y;
		}

		#region key properties

        [DataMember(Order=1)]
		public Dimension X { get; set; }
        [DataMember(Order=2)]
		public Dimension Y { get; set; }

		#endregion

		public bool Equals( PointDimension other )
		{
			if ((object)other == null)
				return false;

			if ((object)this == other)
				return true;

			return other.X.Equals(X) && other.Y.Equals(Y);
		}

		public override bool Equals( object obj )
		{
			if (obj == null)
				return false;

            if ((object)this == obj)
                return true;

			// Exact type match, so an instance of a derived type never equals a PointDimension
			// here.
			if (obj.GetType() != typeof(PointDimension))
				return false;

			return Equals((PointDimension)obj);
		}

		public override int GetHashCode()
		{
			return X.GetHashCode() * 397 ^ Y.GetHashCode();
		}

		/// <summary>
		/// object.Equals handles nulls: two nulls are equal, and a null never equals a point.
		/// </summary>
		public static bool operator ==( PointDimension left, PointDimension right )
		{
			return object.Equals(left, right);
		}

		public static bool operator !=( PointDimension left, PointDimension right )
		{
			return !object.Equals(left, right);
		}

        public override string ToString()
        {
            return "PointDimension(X:{0}, Y:{1})".FormatWith(X, Y);
        }
    }
}
