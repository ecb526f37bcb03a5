/*
 * Holds one visible cell's identifiers and its rectangles in screen pixels, model Dimensions and
 * print coordinates; the presentation position is read through Id.
 */
using JetBrains.Annotations;
using Sollavo.Core.Matrix;

namespace Sollavo.Core.Layout
{
	[PublicAPI]
	public class VisibleCellInfo
	{
		public ViewPosId       Id;
		public MatrixPos       ViewPosition  { get; set; }
		public RectInt         ScreenLocation { get; set; }
		public RectDimension   ModelDimensions { get; set; }
		public RectFloat       PrintLocation  { get; set; }
		/// <summary>
		/// A screen width or height of zero or less counts as hidden.
		/// </summary>
		public bool            IsVisible => ScreenLocation.Width > 0 && ScreenLocation.Height > 0;
		public MatrixPos       PresentationModelPosition => Id.PresentationModelPosition;
	}
}
