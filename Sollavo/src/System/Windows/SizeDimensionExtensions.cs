/*
 * Converts a SizeDimension to a WPF Size, resolving width at the horizontal DPI and height at the
 * vertical DPI.
 */
using Sollavo.Core.Layout;

namespace System.Windows
{
	public static class SizeDimensionExtensions
	{
		public static Size ToSize(this SizeDimension size, int horizontalDpi, int verticalDpi)
		{
			return new Size(size.Width.AtSpecifiedDpi(horizontalDpi), size.Height.AtSpecifiedDpi(verticalDpi));
		}
	}
}
