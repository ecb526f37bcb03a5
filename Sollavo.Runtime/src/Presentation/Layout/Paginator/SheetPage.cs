/*
 * Holds the items printed on one page together with horizontal and vertical scale factors, both of
 * which default to 1.
 */
using System.Collections.Generic;

namespace Sollavo.Runtime.Presentation.Layout.Paginator
{
  internal class SheetPage : ISheetPage
  {
    public IEnumerable<ISheetItem> Items { get; private set; }
    public double PageScaleX { get; private set; }
    public double PageScaleY { get; private set; }
    public bool PrintCellsWithoutZeros { get; set; }

    public SheetPage(IEnumerable<ISheetItem> items, double scaleX = 1, double scaleY = 1)
    {
      Items = items;
      PageScaleX = scaleX;
      PageScaleY = scaleY;
    }
  }
}
