/*
 * One page of a paginated sheet: its items, horizontal and vertical scale factors, and a settable
 * PrintCellsWithoutZeros flag.
 */
using System.Collections.Generic;

namespace Sollavo.Runtime.Presentation.Layout.Paginator
{
    public interface ISheetPage
    {
        IEnumerable<ISheetItem> Items { get; }
        double PageScaleX { get; }
        double PageScaleY { get; }
        bool PrintCellsWithoutZeros { get; set; }
    }
}
