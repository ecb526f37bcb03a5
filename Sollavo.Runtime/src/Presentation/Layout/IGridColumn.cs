/*
 * A read-only grid column with its start and end pixels, column number and label.
 */
namespace Sollavo.Runtime.Presentation.Layout
{
    public interface IGridColumn
    {
        int StartPixel { get; }
        int EndPixel { get; }
        int ColumnNumber { get; }
        string Label { get; }
    }
}
