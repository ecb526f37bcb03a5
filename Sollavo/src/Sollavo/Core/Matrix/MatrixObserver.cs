/*
 * Wraps a matrix, passing every call through unchanged, and publishes two streams. ItemsAdded gets
 * the position and item each time GetOrCreateItem reports a new item. RangesCleared gets a range
 * after each Clear or ClearRange. Dispose completes both streams.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;

namespace Sollavo.Core.Matrix
{
	/// <summary>
	/// Hands every call on to a matrix and reports the items it creates and the ranges it clears.
	/// </summary>
	public class MatrixObserver<TItem> : IMatrix<TItem>, IDisposable
	{
		private readonly IMatrix<TItem> _matrix;
		private readonly Subject<IItemWithMatrixPos<TItem>> _itemsCreated = new Subject<IItemWithMatrixPos<TItem>>();
		private readonly Subject<MatrixRange> _rangesCleared = new Subject<MatrixRange>();

		public MatrixObserver(IMatrix<TItem> matrix)
		{
			_matrix = matrix ?? throw new ArgumentNullException(nameof(matrix));
		}

		public IObservable<IItemWithMatrixPos<TItem>> ItemsAdded => _itemsCreated;

		public IObservable<MatrixRange> RangesCleared => _rangesCleared;

		public MatrixRange Range => _matrix.Range;

		public int NumRows => _matrix.NumRows;

		public int NumCols => _matrix.NumCols;

		public TItem GetItem(MatrixPos position) => _matrix.GetItem(position);

		public TItem GetOrCreateItem(MatrixPos position, out bool created)
		{
			var item = _matrix.GetOrCreateItem(position, out created);
			// Only items the wrapped matrix reports as created are published; GetItem and the
			// enumerations never publish.
			if (created)
				_itemsCreated.OnNext(ItemWithMatrixPos.Create(position, item, true));
			return item;
		}

		public IEnumerable<TItem> Items => _matrix.Items;

		public IEnumerable<TItem> ItemsInRange(MatrixRange subRange) => _matrix.ItemsInRange(subRange);

		public IEnumerable<IItemWithMatrixPos<TItem>> ItemsWithPosition(MissingItemHandling missingItemHandling)
			=> _matrix.ItemsWithPosition(missingItemHandling);

		public IEnumerable<IItemWithMatrixPos<TItem>> ItemsInRangeWithPosition(MatrixRange subRange, MissingItemHandling missingItemHandling)
			=> _matrix.ItemsInRangeWithPosition(subRange, missingItemHandling);

		public void Clear()
		{
			_matrix.Clear();
			// The range is read after clearing, so subscribers get the matrix's range as it stands
			// once cleared.
			_rangesCleared.OnNext(_matrix.Range);
		}

		public void ClearRange(MatrixRange range)
		{
			_matrix.ClearRange(range);
			// Published after the clear, so a subscriber that reads the matrix already sees the
			// cells gone.
			_rangesCleared.OnNext(range);
		}

		public void Dispose()
		{
			// Subscribers get OnCompleted; later calls still reach the matrix but publish nothing.
			_itemsCreated.OnCompleted();
			_rangesCleared.OnCompleted();
		}
	}
}
