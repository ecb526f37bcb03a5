/*
 * Each table element carries its own position.
 */
namespace Sollavo.Core.Matrix.Tables
{
    public interface IMatrixTableElement
    {
        MatrixPos Pos { get; }
    }
}
