/*
 * Builds the two array kinds the runtime uses from a row and column count.
 */
namespace Sollavo.Runtime.Calculation.Values.Arrays
{
  using Sollavo.Runtime.Calculation.Values.Services;

  public class ArrayCreator : IArrayCreator
  {
    /// <summary>
    /// Has no fields, so one shared instance can serve every caller.
    /// </summary>
    public static readonly ArrayCreator Default = new ArrayCreator();

    public ICellDataArray CreateDataArray(int numRows, int numCols)
    {
      return new DataArray(numRows, numCols, "", true);
    }

    public ICellDataArray CreateCellDataArray(int numRows, int numCols)
    {
      return new SavedCalcArray(numRows, numCols, "", false);
    }
  }
}
