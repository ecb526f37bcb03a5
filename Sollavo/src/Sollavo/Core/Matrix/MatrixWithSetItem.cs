/*
 * A row-based matrix built from plain MatrixRow rows, with whole-item replacement added through
 * SetItem. The item factory gets a position made from the row's current row number and the column.
 * The row factory is installed in the constructor because each row needs this instance as its
 * matrix.
 */
using System;

namespace Sollavo.Core.Matrix
{
    public class MatrixWithSetItem<TCell> : MatrixBase<MatrixRow<MatrixWithSetItem<TCell>, TCell>, TCell>, IMatrixWithSetItem<TCell>
    {
        private readonly Func<MatrixPos, TCell> _itemFactory;

        public MatrixWithSetItem(int maxRows, int maxCols, Func<MatrixPos, TCell> itemFactory, Func<TCell, bool> notNullPredicate)
            : base(maxRows, maxCols)
        {
            _itemFactory = itemFactory;

            SetRowFactory(rowNumber => new MatrixRow<MatrixWithSetItem<TCell>, TCell>(this, CellFactory, notNullPredicate, rowNumber));
        }

        private TCell CellFactory(IMatrixRowContext<MatrixWithSetItem<TCell>> row, int column)
        {
            return _itemFactory(new MatrixPos(row.RowNumber, column));
        }

        public void SetItem(MatrixPos position, TCell item)
        {
            BaseSetItem(position, item);
        }
    }
}
