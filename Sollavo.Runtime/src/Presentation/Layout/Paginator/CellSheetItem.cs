/*
 * Places a laid-out cell on a printed sheet at the cell's screen location, with PageNo -1 and a
 * zero PrintOffset until they are set.
 */
using System.Windows;
using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;

namespace Sollavo.Runtime.Presentation.Layout.Paginator
{
  internal class CellSheetItem : ISheetItem
  {
    public LayedOutCell Cell { get; private set; }

    public int PageNo { get; set; }

    public Rect Location
    {
      get; set;
    }

    public Point PrintOffset { get; set; }

    public MatrixPos MatrixPosition { get; private set; }

    public CellSheetItem(LayedOutCell cell, MatrixPos matrixPos)
    {
      PageNo = -1;
      Cell = cell;
      Location = new Rect(cell.ScreenLocation.X, cell.ScreenLocation.Y, cell.ScreenLocation.Width, cell.ScreenLocation.Height);
      PrintOffset = new Point(0, 0);
      MatrixPosition = matrixPos;
    }

    #region ISheetItem Members

    ISheetItem ISheetItem.ShallowCopy()
    {
      return ShallowCopy();
    }

    #endregion

    /// <summary>
    /// Rebuilds the item from Cell, so a Location, PageNo or PrintOffset set after construction is
    /// not carried into the copy.
    /// </summary>
    public CellSheetItem ShallowCopy()
    {
      return new CellSheetItem(Cell, MatrixPosition);
    }
  }
}
