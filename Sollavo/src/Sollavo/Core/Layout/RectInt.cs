/*
 * Holds a pixel rectangle as four settable integer fields. Equality, the == and != operators and
 * the hash all use the same four fields in the same way, so rects that compare equal also hash
 * alike.
 */
using System;
using System.Diagnostics;

namespace Sollavo.Core.Layout
{
	/// <summary>
	/// A rectangle in device pixels. Right and Bottom (extensions in LayoutExtensions) are the
	/// last occupied pixel, so a rect 2 pixels wide at 0 has Right 1.
	/// </summary>
	[DebuggerDisplay("RectInt(Left:{Left} Top:{Top} Width:{Width} Height:{Height})")]
	public struct RectInt : IEquatable<RectInt>
	{
		public static readonly RectInt Empty = new RectInt(0, 0, 0, 0);

		public RectInt(int left, int top, int width, int height)
		{
			Left = left;
			Top = top;
			Width = width;
			Height = height;
		}

		public int Left { get; set; }

		public int Top { get; set; }

		public int Width { get; set; }

		public int Height { get; set; }

		public int X => Left;

		public int Y => Top;

		/// <summary>
		/// A zero or negative width or height counts as empty, so Empty and a 5 by 0 rect at (3, 4)
		/// are both empty though they are not equal.
		/// </summary>
		public bool IsEmpty => Width <= 0 || Height <= 0;

		public bool Equals(RectInt other)
		{
			return Left == other.Left && Top == other.Top && Width == other.Width && Height == other.Height;
		}

		public override bool Equals(object obj)
		{
			return obj is RectInt && Equals((RectInt)obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// Each field is folded in as hash * 397 ^ field, with overflow wrapping. For Left
				// 1 and Top 2 this gives 1 * 397 ^ 2 = 399 before Width is added.
				var hash = Left;
				hash = hash * 397 ^ Top;
				hash = hash * 397 ^ Width;
				hash = hash * 397 ^ Height;
				return hash;
			}
		}

		public static bool operator ==(RectInt left, RectInt right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(RectInt left, RectInt right)
		{
			return !left.Equals(right);
		}

		public override string ToString()
		{
			return "RectInt(Left:{0}, Top:{1}, Width:{2}, Height:{3})".FormatWith(Left, Top, Width, Height);
		}
	}
}
