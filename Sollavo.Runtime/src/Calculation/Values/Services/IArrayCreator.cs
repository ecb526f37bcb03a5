/*
 * Creates cell data arrays of a given row and column count through two separately named methods.
 */
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Values.Services
{
    public interface IArrayCreator
    {
        ICellDataArray CreateDataArray( int numRows, int numCols );
        ICellDataArray CreateCellDataArray( int numRows, int numCols );
    }
}
