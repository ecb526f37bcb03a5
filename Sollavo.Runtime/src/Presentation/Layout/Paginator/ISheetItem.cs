/*
 * An item placed on a paginated sheet: a settable page number and print offset, a WPF location,
 * its matrix position, and a shallow copy operation.
 */
using System.Windows;
using Sollavo.Core.Matrix;

namespace Sollavo.Runtime.Presentation.Layout.Paginator
{
    public interface ISheetItem
    {
        int PageNo { get; set; }
        Rect Location { get; }
        Point PrintOffset { get; set; }
        MatrixPos MatrixPosition { get; }
        ISheetItem ShallowCopy();
    }
}
