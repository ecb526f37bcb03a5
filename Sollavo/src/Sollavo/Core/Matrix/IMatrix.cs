using System.Collections.Generic;

namespace Sollavo.Core.Matrix
{
	/// <summary>
	/// A two-dimensional store of items addressed by 1-based row and column, over the cells of
	/// Range. Cells need not hold an item: GetItem returns null for an empty cell and
	/// GetOrCreateItem fills it.
	/// </summary>
	public interface IMatrix<out TItem> : IHasRange, IHasRowsAndColumns
	{
		TItem GetItem(MatrixPos position);

		TItem GetOrCreateItem(MatrixPos position, out bool created);

		/// <summary>
		/// The items held, row by row.
		/// </summary>
		IEnumerable<TItem> Items { get; }

		IEnumerable<TItem> ItemsInRange(MatrixRange subRange);

		IEnumerable<IItemWithMatrixPos<TItem>> ItemsWithPosition(MissingItemHandling missingItemHandling);

		IEnumerable<IItemWithMatrixPos<TItem>> ItemsInRangeWithPosition(MatrixRange subRange, MissingItemHandling missingItemHandling);

		void Clear();

		void ClearRange(MatrixRange range);
	}
}
