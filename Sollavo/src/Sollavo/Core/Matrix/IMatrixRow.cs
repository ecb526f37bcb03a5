/*
 * One row of a matrix, enumerable over its cells and addressed by column index. It reads, creates
 * and sets single cells, lists cells in a column range with or without positions, and inserts,
 * deletes or clears columns within the row.
 */
using System.Collections;
using System.Collections.Generic;

namespace Sollavo.Core.Matrix
{
    public interface IMatrixRow<TCell> : IEnumerable<TCell>
    {
        TCell GetCellAtPosition(int column);
        /// <summary>
        /// The out flag tells the caller whether the returned cell was made by this call.
        /// </summary>
        TCell GetOrCreateCellAtPosition(int column, out bool created);
        void SetCellAtPosition(int column, TCell value);

        IEnumerable<TCell> FindCellsInRange(int leftColumn, int rightColumn);

        /// <summary>
        /// The caller passes the row index so each result can carry a full MatrixPos;
        /// missingItemHandling chooses what happens for columns with no cell.
        /// </summary>
        IEnumerable<IItemWithMatrixPos<TCell>> FindCellsInRangeWithPosition(int row,
                                                                            int leftColumn,
                                                                            int rightColumn,
                                                                            MissingItemHandling missingItemHandling);

        /// <summary>
        /// Takes only an upper column bound, unlike FindCellsInRangeWithPosition, which takes both
        /// ends.
        /// </summary>
        IEnumerable<IItemWithMatrixPos<TCell>> CellsWithPosition(int row,
            int maxColumn,
            MissingItemHandling missingItemHandling);
        
        void AdjustRowIndex(int newRowIndex);
        /// <summary>
        /// Column insert and delete take a single column index each, unlike the counted forms on
        /// IMatrixTable.
        /// </summary>
        void InsertCol(int column);
        void DeleteCol(int column);
        void ClearCells(int leftColumn, int rightColumn);
    }
}
