/*
 * Names the two axes, with Row as the zero default.
 */
namespace Sollavo.Core.Matrix
{
    public enum MatrixAxis
    {
        Row = 0,
        Col = 1
    }
}
