/*
 * Gives the cell axes distinct bit values: Matrix is 1 and Named is 2.
 */
namespace Sollavo.Runtime.Structure.Forms.Client
{
  public enum UniformIdCellAxix : ushort
  {
    Matrix = 1 << 0,
    Named = 1 << 1,
  }
}
