using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using Sollavo.Core.Collections;

namespace Sollavo.Core.Layout
{
	/// <summary>
	/// A rectangle in model dimensions. Like PointDimension it is a mutable class, so holders
	/// copy one they keep. Right and Bottom (extensions in LayoutExtensions) are exclusive edges:
	/// Right = Left + Width. A rect with a negative width or height is not valid; Invalid gives
	/// one whose every field is Dimension.Invalid.
	/// </summary>
	[DebuggerDisplay("RectDimension(Left:{Left} Top:{Top} Width:{Width} Height:{Height})")]
	[DataContract]
	public class RectDimension : IEquatable<RectDimension>, IComparable<RectDimension>
	{
		/// <summary>
		/// A new invalid rect each time, so a holder that changes its own copy cannot change
		/// another's.
		/// </summary>
		public static RectDimension Invalid => new RectDimension();

		/// <summary>
		/// Every field starts as Dimension.Invalid, so an object initialiser that leaves one out
		/// leaves the rect not valid.
		/// </summary>
		public RectDimension()
		{
			Left = Dimension.Invalid;
			Top = Dimension.Invalid;
			Width = Dimension.Invalid;
			Height = Dimension.Invalid;
		}

		public RectDimension(Dimension left, Dimension top, Dimension width, Dimension height)
		{
			Left = left;
			Top = top;
			Width = width;
			Height = height;
		}

		/// <summary>
		/// A rect of the given size at the origin.
		/// </summary>
		public RectDimension(Dimension width, Dimension height)
			: this(Dimension.Zero, Dimension.Zero, width, height)
		{
		}

		public RectDimension(RectDimension rect)
			: this(rect.Left, rect.Top, rect.Width, rect.Height)
		{
		}

		[DataMember(Order = 1)]
		public Dimension Left { get; set; }

		[DataMember(Order = 2)]
		public Dimension Top { get; set; }

		[DataMember(Order = 3)]
		public Dimension Width { get; set; }

		[DataMember(Order = 4)]
		public Dimension Height { get; set; }

		public static RectDimension Create(Dimension left, Dimension top, Dimension width, Dimension height)
		{
			return new RectDimension(left, top, width, height);
		}

		public static RectDimension Create(Dimension width, Dimension height)
		{
			return new RectDimension(width, height);
		}

		/// <summary>
		/// The rect spanned by two corner points, whichever way round they are given.
		/// </summary>
		public static RectDimension Create(PointDimension from, PointDimension to)
		{
			var left = Dimension.Min(from.X, to.X);
			var top = Dimension.Min(from.Y, to.Y);
			return new RectDimension(left, top, Dimension.Max(from.X, to.X) - left, Dimension.Max(from.Y, to.Y) - top);
		}

		/// <summary>
		/// Continues an FNV-1a hash over the four fields, as RowColId.CombineHashCode does for its
		/// own.
		/// </summary>
		public uint CombineHashCode(uint hash)
		{
			unchecked
			{
				hash = (hash ^ (uint)Left.FullPrecision) * Hashing.FNVPrime32;
				hash = (hash ^ (uint)Top.FullPrecision) * Hashing.FNVPrime32;
				hash = (hash ^ (uint)Width.FullPrecision) * Hashing.FNVPrime32;
				hash = (hash ^ (uint)Height.FullPrecision) * Hashing.FNVPrime32;
				return hash;
			}
		}

		/// <summary>
		/// Orders by Top, then Left, then Height, then Width: reading order for rects on a sheet.
		/// </summary>
		public int CompareTo(RectDimension other)
		{
			if ((object)other == null)
				return 1;

			var result = Top.CompareTo(other.Top);
			if (result != 0)
				return result;
			result = Left.CompareTo(other.Left);
			if (result != 0)
				return result;
			result = Height.CompareTo(other.Height);
			if (result != 0)
				return result;
			return Width.CompareTo(other.Width);
		}

		public bool Equals(RectDimension other)
		{
			if ((object)other == null)
				return false;
			if ((object)this == other)
				return true;
			return Left == other.Left && Top == other.Top && Width == other.Width && Height == other.Height;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as RectDimension);
		}

		public override int GetHashCode()
		{
			return (int)CombineHashCode(Hashing.EmptyFNVBasis);
		}

		public static bool operator ==(RectDimension left, RectDimension right)
		{
			return object.Equals(left, right);
		}

		public static bool operator !=(RectDimension left, RectDimension right)
		{
			return !object.Equals(left, right);
		}

		public override string ToString()
		{
			return "RectDimension(Left:{0}, Top:{1}, Width:{2}, Height:{3})".FormatWith(Left, Top, Width, Height);
		}
	}
}
