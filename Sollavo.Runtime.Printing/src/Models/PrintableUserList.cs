/*
 * Wraps a printable visual so that, with a non-empty size and page grouping on, it prints at that
 * size on Letter paper. At vertical offset zero it overlays the user name at the viewport's
 * top-left and the user id right-aligned on the same top edge.
 */
using System;
using Sollavo.Runtime.Presentation;
using System.Windows;
using System.Windows.Media;

namespace Sollavo.Runtime.Printing.Models
{
	public class PrintableUserList : PrintableVisual
	{
		private readonly Rect _size;
		private readonly string _userName;
		private readonly string _userId;

		public PrintableUserList(string name, Visual visual, Rect size, string userName, string userId)
			: base(name, visual)
		{
			_size = size;
			_userName = userName;
			_userId = userId;

			SupportsPageGrouping = true;
		}

		public override PrintOptions GetVisualPrintOptions(IPrintLayout deviceLayout)
		{
			return !_size.IsEmpty && SupportsPageGrouping
				? new PrintOptions(_size, false, System.Printing.PageMediaSizeName.NorthAmericaLetter)
				: base.GetVisualPrintOptions(deviceLayout);
		}

		public override Visual GetVisual(IPrintLayout deviceLayout, Point offset)
		{
			var visual = base.GetVisual(deviceLayout, offset);

			// Passes the base visual through unchanged unless Y is exactly zero and at least one
			// of the two strings has text.
			if (!offset.Y.Equals(0) || _userName.IsNullOrEmpty() && _userId.IsNullOrEmpty())
				return visual;

			var container = new ContainerVisual();
			// A WPF visual can have only one parent, so it leaves its old container before joining
			// the new one.
			var previousContainer = VisualTreeHelper.GetParent(visual) as ContainerVisual;
			if (previousContainer != null)
				previousContainer.Children.Remove(visual);
			container.Children.Add(visual);

			var viewport = deviceLayout.GetDeviceViewport();

			var drawing = new DrawingVisual();
			using (var drawingContext = drawing.RenderOpen())
			{
				if (!_userName.IsNullOrEmpty())
				{
					var text = TextFormat.DefaultFormat.CreateFormattedText(_userName, TextFormat.DefaultSize.Points, Brushes.Black, TextFormattingMode.Ideal, false);
					drawingContext.DrawText(text, viewport.TopLeft);
				}

				if (!_userId.IsNullOrEmpty())
				{
					var text = TextFormat.DefaultFormat.CreateFormattedText(_userId, TextFormat.DefaultSize.Points, Brushes.Black, TextFormattingMode.Ideal, false);
					// Subtracting the text width right-aligns the id: a right edge of 800 and a
					// width of 120 give x = 680.
					var right = viewport.Right - text.Width;
					var point = new Point(right, viewport.Top);
					drawingContext.DrawText(text, point);
				}
			}

			// Added after the content, so the text draws on top of it.
			container.Children.Add(drawing);
			return container;
		}
	}
}
