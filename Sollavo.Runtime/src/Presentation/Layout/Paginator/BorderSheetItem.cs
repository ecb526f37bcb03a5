/*
 * Places a laid-out border on a printed sheet. Its location comes from the border's print location
 * and its matrix position from the first cell of the border's range.
 */
using System.Windows;
using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;

namespace Sollavo.Runtime.Presentation.Layout.Paginator
{
  internal class BorderSheetItem : ISheetItem
  {
    public LayedOutBorder Border { get; private set; }

    public int PageNo { get; set; }

    public Rect Location
    {
      get; private set;
    }

    public Point PrintOffset { get; set; }

    public MatrixPos MatrixPosition { get; private set; }

    public BorderSheetItem(LayedOutBorder border)
    {
      PageNo = -1;
      Border = border;
      Location = new Rect(border.PrintLocation.X, border.PrintLocation.Y, border.PrintLocation.Width, border.PrintLocation.Height);
      PrintOffset = new Point(0, 0);
      MatrixPosition = border.MatrixRange.Cell1;
    }

    #region ISheetItem Members

    ISheetItem ISheetItem.ShallowCopy()
    {
      return ShallowCopy();
    }

    #endregion

    /// <summary>
    /// Rebuilds the item from Border, so the copy's PageNo and PrintOffset return to -1 and the
    /// origin.
    /// </summary>
    public BorderSheetItem ShallowCopy()
    {
      return new BorderSheetItem(Border);
    }
  }
}
