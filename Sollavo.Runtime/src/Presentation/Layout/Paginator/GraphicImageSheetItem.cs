/*
 * Places a laid-out graphic image on a printed sheet. It keeps a DeepStaticCopy of the image, a
 * rect built from the image's top-left corner and size, and the first cell of the image's range.
 */
using System.Windows;
using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;

namespace Sollavo.Runtime.Presentation.Layout.Paginator
{
	public class GraphicImageSheetItem : ISheetItem
	{
		public LayedOutGraphicImage GraphicImage { get; private set; }

		public int PageNo { get; set; }

		public Rect Location
		{
			get; set;
		}

		public Point PrintOffset { get; set; }

    public MatrixPos MatrixPosition { get; private set; }

    public GraphicImageSheetItem(LayedOutGraphicImage graphicImage)
		{
			PageNo = -1;
			GraphicImage = graphicImage.DeepStaticCopy();
			Location = new Rect(new Point(graphicImage.TopLeft.X, graphicImage.TopLeft.Y), new Size(graphicImage.Width, graphicImage.Height));
			PrintOffset = new Point(0, 0);
      MatrixPosition = graphicImage.MatrixRange.Cell1;
		}

		#region ISheetItem Members

		ISheetItem ISheetItem.ShallowCopy()
		{
			return ShallowCopy();
		}

		#endregion
		/// <summary>
		/// Rebuilds the item from GraphicImage, which passes the image through DeepStaticCopy again
		/// and resets PageNo and PrintOffset.
		/// </summary>
		public GraphicImageSheetItem ShallowCopy()
		{
			return new GraphicImageSheetItem(GraphicImage);
		}
	}
}
