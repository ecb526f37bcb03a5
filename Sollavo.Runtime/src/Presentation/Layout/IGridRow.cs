/*
 * A read-only grid row with its start and end pixels, row number and label.
 */
namespace Sollavo.Runtime.Presentation.Layout
{
    public interface IGridRow
    {
        int StartPixel { get; }
        int EndPixel { get; }
        int RowNumber { get; }
        string Label { get; }
    }
}
