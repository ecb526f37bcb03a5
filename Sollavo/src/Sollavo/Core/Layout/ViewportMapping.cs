/*
 * Pairs a model rectangle in Dimension units with a device rectangle in integer pixels, and builds
 * that pair from model sizes plus horizontal and vertical dpi. The Create overloads differ in
 * where the device rectangle starts: at the model rectangle's own position, at a Dimension offset
 * converted along with the size, at a pixel offset passed to Add after conversion, or from the
 * model size alone. Both the constructor and the setters build new rectangle objects from their
 * input instead of storing the argument. Equality and hashing use both rectangles.
 * CreateDeviceViewport separately derives a pixel rectangle from floating-point device bounds and
 * integer margins.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security;
using JetBrains.Annotations;

namespace Sollavo.Core.Layout
{
	public struct ViewportMapping : IViewportMapping, IEquatable<ViewportMapping>
	{
		private RectInt       _deviceViewport;
		private RectDimension _modelViewport;

		private ViewportMapping(RectDimension modelViewport, RectInt deviceViewport)
		{
			_modelViewport  = new RectDimension(modelViewport);
			_deviceViewport = new RectInt(deviceViewport.Left, deviceViewport.Top, deviceViewport.Width, deviceViewport.Height);
		}

		/// <summary>
		/// Uses static object.Equals for the model rectangle, so a null on either side is handled,
		/// and RectInt.Equals for the device rectangle.
		/// </summary>
		public bool Equals(ViewportMapping other) { return Equals(other._modelViewport, _modelViewport) && other._deviceViewport.Equals(_deviceViewport); }

		public RectDimension ModelViewport
		{
			get => _modelViewport;
			set => _modelViewport = new RectDimension(value);
		}

		public RectInt DeviceViewport
		{
			get => _deviceViewport;
			set => _deviceViewport = new RectInt(value.Left, value.Top, value.Width, value.Height);
		}

		public override bool Equals(object obj)
		{
			if(obj == null) {
				return false;
			}

			if(obj.GetType() != typeof(ViewportMapping)) {
				return false;
			}

			return Equals((ViewportMapping) obj);
		}

		/// <summary>
		/// A null model rectangle hashes as 0; the 397 multiplier spreads the model hash before it
		/// is XORed with the device hash.
		/// </summary>
		public override int GetHashCode() { unchecked { return ((_modelViewport != null ? _modelViewport.GetHashCode() : 0) * 397) ^ _deviceViewport.GetHashCode(); } }

		public static bool operator ==(ViewportMapping left, ViewportMapping right) { return left.Equals(right); }
		public static bool operator !=(ViewportMapping left, ViewportMapping right) { return !left.Equals(right); }

		public static IViewportMapping Create(Dimension width, Dimension height, int horizontalDpi, int verticalDpi)
		{
			var modelViewport  = new RectDimension(Dimension.Zero, Dimension.Zero, width, height);
			// The device rectangle is the whole model rectangle, origin included, converted by a
			// per-axis PixelScale built from each dpi value.
			var deviceViewport = modelViewport.ConvertToPixels(PixelScale.Create(horizontalDpi), PixelScale.Create(verticalDpi));
			return new ViewportMapping(modelViewport, deviceViewport);
		}

		public static IViewportMapping Create(RectDimension modelViewport, Dimension deviceViewportLeft, Dimension deviceViewportTop, int horizontalDpi, int verticalDpi)
		{
			// The device rectangle takes its position from the Dimension offsets and its size from
			// the model, and both pass through the same pixel conversion.
			RectDimension deviceViewportDimension = RectDimension.Create(deviceViewportLeft, deviceViewportTop, modelViewport.Width, modelViewport.Height);
			RectInt       deviceViewportPixels    = deviceViewportDimension.ConvertToPixels(PixelScale.Create(horizontalDpi), PixelScale.Create(verticalDpi));
			return new ViewportMapping(modelViewport, deviceViewportPixels);
		}

		[ReviewDesign("The X & Y offsets for the device view port are not presently applied due to a scaling issue in either WithLeft() or WithTop()")]
		public static IViewportMapping Create(RectDimension modelViewport, int deviceViewportLeftPixels, int deviceViewportTopPixels, int horizontalDpi, int verticalDpi)
		{
			// Only the model size is converted; the pixel offset goes to Add on the resulting
			// RectInt and is not scaled by dpi.
			RectInt deviceViewportPixels = RectDimension.Create(modelViewport.Width, modelViewport.Height).ConvertToPixels(PixelScale.Create(horizontalDpi), PixelScale.Create(verticalDpi)).Add(new PointInt(deviceViewportLeftPixels, deviceViewportTopPixels));
			return new ViewportMapping(modelViewport, deviceViewportPixels);
		}

		public static IViewportMapping Create(RectDimension modelViewport, int horizontalDpi, int verticalDpi)
		{
			RectInt deviceViewportPixels = RectDimension.Create(modelViewport.Width, modelViewport.Height).ConvertToPixels(PixelScale.Create(horizontalDpi), PixelScale.Create(verticalDpi));
			return new ViewportMapping(modelViewport, deviceViewportPixels);
		}

		public static RectInt CreateDeviceViewport(RectFloat deviceBounds, RectInt marginBounds, double horizontalDpi, double verticalDpi)
		{
			// Bounds are scaled by dpi/100; e.g. at 150 dpi the factor is 1.5, so margin Left 40
			// and device Left 10 give Left (int)(60 - 15) = 45. A zero margin width or height
			// falls back to the device bounds' size.
			double hScale = horizontalDpi / 100;
			double vScale = verticalDpi / 100;

		                 // based on the selected clipping mechanism, it is possible that the device viewport will start in another "pages cell area".  The following code normalizes that so that the current page is the viewport.
		                 // We don't use IntOffset methods because we need floating point precision.
		                 return new RectInt
		                        {
		                              Top    = (int) ((marginBounds.Top  * vScale) - (deviceBounds.Top  * vScale))
		                              , Left = (int) ((marginBounds.Left * hScale) - (deviceBounds.Left * hScale))
		                              , Width = marginBounds.Width != 0
	                                                ? (int) (marginBounds.Width * hScale)
	                                                : (int) (deviceBounds.Width * hScale)
		                              , Height = marginBounds.Height != 0
	                                                 ? (int) (marginBounds.Height * vScale)
	                                                 : (int) (deviceBounds.Height * vScale)
		                        };
	}
}
}
