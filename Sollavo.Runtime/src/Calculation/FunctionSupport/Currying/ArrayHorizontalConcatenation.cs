/*
 * Serves the cells of a horizontally concatenated array. Each requested column is mapped, through
 * ColumnInfo from the base class, to a source array and a column inside it. When the column has no
 * mapping, or the row lies outside that source's range, the result is null, which lets sources of
 * different heights sit side by side.
 */
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.FunctionSupport.Currying
{
    public class ArrayHorizontalConcatenation: JaggedArrayConcatenationBase
    {
        public ArrayHorizontalConcatenation(PersistentStack<ArrayOrColumn> sourceData) :base(sourceData)
        {

        }

        public override Variant GetItem(MatrixPos position)
        {
            // Positions are 1-based, so column 1 reads ColumnInfo[0]. Item1 is the source array
            // and Item2 is the column within it.
            var columnInfo = ColumnInfo[position.Column - 1];
            if (columnInfo == null)
            {
                return null;
            }

            IValueArray concatColumnArray = columnInfo.Item1;
            MatrixPos newPos = MatrixPos.Create(position.Row, columnInfo.Item2);
            if(!newPos.IsInRange(concatColumnArray.Range))
            {
                return null;
            }

            return concatColumnArray.GetItem(position.Row, columnInfo.Item2);
        }
    }
}
