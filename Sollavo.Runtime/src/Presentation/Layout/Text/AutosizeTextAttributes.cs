/*
 * Carries the settings for autosized text: whether autosizing is on, the horizontal alignment, the
 * clipping rectangle and the offset.
 */
using System.Windows;
using Sollavo.Core.Layout;

namespace Sollavo.Runtime.Presentation.Layout.Text
{
	public class AutosizeTextAttributes
	{
		public bool AutosizeEnabled { get; set; }
		public HorizontalAlignment Alignment { get; set; }
		public RectDimension ClippingRect { get; set; }
		public Point Offset { get; set; }
	}
}
