/*
 * Exposes a MatrixRange for anything that spans a block of the matrix.
 */
namespace Sollavo.Core.Matrix
{
    public interface IHasRange
    {
        MatrixRange Range { get; }
    }
}
