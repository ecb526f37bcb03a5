/*
 * Four movement directions; opposites pair as 0 and 1 for Up and Down, and as 2 and 3 for Right
 * and Left.
 */
namespace Sollavo.Core.Matrix
{
    public enum MatrixDirection
    {
        Up = 0,
        Down = 1,
        Right = 2,
        Left = 3
    }
}
