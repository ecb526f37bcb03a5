/*
 * Represents a barcode cell as an item placed on a printed sheet. It holds a BarcodeElement built
 * from the laid-out cell and a rectangle copied from the cell's screen location. PageNo starts at
 * -1 and PrintOffset at the origin until they are set.
 */
using System.Windows;
using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;

namespace Sollavo.Runtime.Presentation.Layout.Paginator
{
  internal class BarcodeSheetItem : ISheetItem
  {
    public BarcodeElement BarcodeElement { get; private set; }

    public BarcodeSheetItem(ILayedOutCell barcodeCell, MatrixPos matrixPos)
      : this(matrixPos)
    {
      // The element's binding is refreshed right after it is built from the cell.
      BarcodeElement = new BarcodeElement(null, barcodeCell);
      BarcodeElement.RefreshBinding();

      Location = new Rect(barcodeCell.ScreenLocation.X, barcodeCell.ScreenLocation.Y, barcodeCell.ScreenLocation.Width, barcodeCell.ScreenLocation.Height);
    }

    protected BarcodeSheetItem(MatrixPos matrixPos)
    {
      PageNo = -1;
      PrintOffset = new Point(0, 0);
      MatrixPosition = matrixPos;
    }

    public int PageNo { get; set; }

    public Rect Location
    {
      get; private set;
    }

    public Point PrintOffset { get; set; }

    public MatrixPos MatrixPosition { get; private set; }

    #region ISheetItem Members

    ISheetItem ISheetItem.ShallowCopy()
    {
      return ShallowCopy();
    }

    #endregion

    /// <summary>
    /// The copy shares this BarcodeElement and MatrixPosition and gets a new Location with equal
    /// values. PageNo and PrintOffset go back to -1 and the origin through the protected
    /// constructor.
    /// </summary>
    public BarcodeSheetItem ShallowCopy()
    {
      var barcodeSheetItem = new BarcodeSheetItem(MatrixPosition) { BarcodeElement = BarcodeElement };
      barcodeSheetItem.Location = new Rect(Location.X, Location.Y, Location.Width, Location.Height);

      return barcodeSheetItem;
    }
  }
}
