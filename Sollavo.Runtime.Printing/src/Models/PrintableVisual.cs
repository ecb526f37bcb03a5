/*
 * Adapts a WPF Visual to the printable-item contract by placing it on a print page through a
 * render transform. GetVisual builds a fresh transform from the layout's device viewport and
 * rotates landscape content when the layout cannot switch page orientation. GetVisualPrintOptions
 * requests landscape only when the layout can, so exactly one of the two handles orientation.
 * Direct rendering is not supported, and Dispose drops the held references.
 */
using System;
using System.Printing;
using System.Windows;
using System.Windows.Media;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Layout;

namespace Sollavo.Runtime.Printing.Models
{
	public class PrintableVisual : IPrintableItem
	{
		protected Visual _visual;
		private readonly bool _isLandscape;
		private bool _disposed;

		/// <summary>
		/// New items default to printing with watermarks, duplex allowed and no page grouping;
		/// orientation is fixed here and cannot be changed later.
		/// </summary>
		public PrintableVisual(string itemName, Visual itemVisual, bool isLandscape = false, string nickName = "", FormAgencyLevel formAgencyLevel = FormAgencyLevel.Unknown)
		{
			Name = itemName;
			Nickname = nickName;
			_visual = itemVisual;
			ShouldPrint = true;
			SupportsPageGrouping = false;
			ShouldPrintWatermarks = true;
			CustomWatermark = null;
			AgencyType = formAgencyLevel;
			GroupCategory = PrintGroupCategory.Unknown;
			DuplexPrintOption = DuplexPrintOption.DuplexAllowed;
			_isLandscape = isLandscape;
		}

		~PrintableVisual()
		{
			Dispose(false);
		}

		public BookmarkData BookmarkData { get; set; }
		public Point Margins => new Point();
		public string DuplexGroupName { get; set; }
		public string Name { get; private set; }
		public string Nickname { get; private set; }
		public bool ShouldPrint { get; set; }
		public bool AutosizeUserCells { get; set; }
		public PageCategory PageCategory { get; set; }
		public FormAgencyLevel AgencyType { get; set; }
		public PrintGroupCategory GroupCategory { get; set; }
		public DuplexPrintOption DuplexPrintOption { get; set; }
		public bool SupportsPageGrouping { get; set; }
		public bool SupportsDirectRendering => false;

		public virtual Visual GetVisual(IPrintLayout deviceLayout)
		{
			return GetVisual(deviceLayout, new Point(0.0, 0.0));
		}

		public virtual Visual GetVisual(IPrintLayout deviceLayout, Point offset)
		{
			Rect deviceViewport = deviceLayout.GetDeviceViewport();
			TransformGroup visualTransform = new TransformGroup();

			if (_isLandscape && !deviceLayout.SupportsMixedPageOrientation)
			{
				// Rotating by -90 maps a point (x, y) to (y, -x), and the translation by the
				// viewport height moves it back onto the page: on a 1056-tall viewport, the
				// top-right corner (1056, 0) of landscape content lands at (0, 0).
				visualTransform.Children.Add(new RotateTransform(-90.0));
				visualTransform.Children.Add(new TranslateTransform(0.0, deviceViewport.Height));
			}
			// offset.Y is truncated to int, so a shift under one unit adds no translation on its
			// own; offset.X is never used.
			if (deviceViewport.Left.CompareTo(0.0) != 0
				|| deviceViewport.Top.CompareTo(0.0) != 0
				|| (int)offset.Y != 0)
			{
				visualTransform.Children.Add(new TranslateTransform(deviceViewport.Left, deviceViewport.Top + offset.Y));
			}
			// The transform replaces any earlier one, so repeated calls do not stack rotations; a
			// visual that is neither a ContainerVisual nor a UIElement is returned untransformed.
			if (_visual is ContainerVisual)
			{
				((ContainerVisual)_visual).Transform = visualTransform;
			}
			else if (_visual is UIElement)
			{
				UIElement visualElement = _visual as UIElement;
				visualElement.RenderTransform = visualTransform;
				visualElement.UpdateLayout();
			}
			return _visual;
		}

		public virtual PrintOptions GetVisualPrintOptions(IPrintLayout deviceLayout)
		{
			// Paper size is always North American Letter, whatever the layout.
			return new PrintOptions(deviceLayout.GetDeviceViewport(), (_isLandscape && deviceLayout.SupportsMixedPageOrientation), PageMediaSizeName.NorthAmericaLetter);
		}

		/// <summary>
		/// A visual is printed through GetVisual only (SupportsDirectRendering is false).
		/// </summary>
		public Sollavo.Core.Layout.ILayoutTargetCoordinates GetTargetCoordinates(IPrintLayout deviceLayout)
		{
			throw new NotSupportedException();
		}

		public System.Collections.Generic.IEnumerable<SignatureBlock> RenderItem(Sollavo.Runtime.Presentation.Rendering.IDirectDrawRendererTarget target, IPrintLayout deviceLayout, Point offset)
		{
			throw new NotSupportedException();
		}

		public IPrintableItem Clone()
		{
			// The clone shares the same visual and bookmark data, but orientation, nickname and
			// the other settings start from constructor defaults.
			PrintableVisual clone = new PrintableVisual(Name, _visual);
			clone.BookmarkData = this.BookmarkData;
			return clone;
		}

		public bool ShouldPrintWatermarks { get; set; }
		public LayedOutTextWatermark CustomWatermark { get; set; }

		public void Dispose()
		{
			Dispose(true);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (_disposed) { return; }

			if (disposing)
			{
				// Finalization is suppressed only on an explicit Dispose; the finalizer path just
				// marks the item disposed.
				GC.SuppressFinalize(this);

				_visual = null;
				Name = null;
				Nickname = null;
				CustomWatermark = null;
			}

			_disposed = true;
		}

		public FormSource FormSource => FormSource.NotApplicable;

		public string TableName => null;

		public string SheetName => null;
	}
}
