/*
 * A PixelScale is a ratio in which Pixels device pixels span Length in Dimension units, and every
 * conversion scales by Pixels / Length or its inverse. Equality compares both terms exactly, so 96
 * pixels per inch and 192 pixels per 2 inches are unequal even though they convert identically.
 */
using System.Diagnostics;

namespace Sollavo.Core.Layout
{
	/// <summary>
	/// Holds the relationship between D units and pixels. This can be a ratio of
	/// dimensions to device pixels or a system DPI.
	/// </summary>
	[DebuggerDisplay("PixelScale(Pixels:{Pixels}, Length:{Length.FullPrecision})")]
	public struct PixelScale
	{
		#region key properties

		public Dimension Length { get; set; }
		public int Pixels { get; set; }
		#endregion

		#region constructors

		public static PixelScale Create(int physicalDeviceDpi, double scaleFactor = 1.0)
		{
			// With dpi 96 and scaleFactor 2.0 this gives 96 pixels per half inch, or 192 per inch.
			// ScaleFactor(96) reverses it: 96 pixels map to half an inch, and 1 / 0.5 gives 2.0.
			return new PixelScale
			{
				Length = Dimension.FromInches(1.0 / scaleFactor),
				Pixels = physicalDeviceDpi
			};
		}

		#endregion

		public double ScaleFactor(int physicalDeviceDpi)
		{
			var pixelScale = PixelsToDimension(physicalDeviceDpi);
			return (1.0 / pixelScale.Inches);
		}

		#region pixel computation methods

		public int PixelsAtSpecifiedDpiToPixels(int value, int dpi)
		{
			return DimensionToPixels(Dimension.FromSpecifiedDpi(value, dpi));
		}

		public double PixelsAtDpiToPixels(double value, int dpi)
		{
			return DimensionToPixels(Dimension.FromSpecifiedDpi(value, dpi));
		}

		public int DimensionToPixels(Dimension value)
		{
			// Rounds by adding 0.5 and casting, so 2.5 pixels give 3 and 2.4 give 2. The cast
			// truncates toward zero, so -2.7 gives -2.
			return (int)(value / Length * Pixels + 0.5);
		}

		public Dimension PixelsToDimension(int value)
		{
			return (value * 1.0 / Pixels * Length).IntegerDivideBy(1);
		}

		public double DimensionToDoublePixels(Dimension value)
		{
			return value / Length * Pixels;
		}

		public Dimension DoublePixelsToDimension(double value)
		{
			return (value / Pixels * Length).IntegerDivideBy(1);
		}

		/// <summary>
		/// Multiplies first, then integer-divides by Length: with 96 pixels per inch and 4
		/// sub-pixels, half an inch gives 192.
		/// </summary>
		public int DimensionToSubPixels(Dimension value, int subPixelsPerPixel)
		{
			return (value * Pixels * subPixelsPerPixel).IntegerDivideBy(Length);
		}

		public Dimension SubPixelsToDimension(int value, int subPixelsPerPixel)
		{
			return (Length * value).IntegerDivideBy(Pixels * subPixelsPerPixel);
		}
		#endregion

        public static bool operator ==(PixelScale a, PixelScale b)
        {
            return a.Length == b.Length && a.Pixels == b.Pixels;
        }

        public static bool operator !=(PixelScale a, PixelScale b)
        {
            return !(a == b);
        }

		public override bool Equals(object obj)
		{
            return obj is PixelScale && this == (PixelScale)obj;
		}

        public override int GetHashCode()
        {
            return Length.GetHashCode() ^ Pixels.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("PixelScale(Pixels:{0}, Length:{1})", Pixels, Length.FullPrecision);
        }
    }
}
