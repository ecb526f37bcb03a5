/*
 * Keeps items in a dictionary keyed by position, and uses default(TItem) to stand for an empty
 * cell throughout. GetItem returns default for a key that is absent, and SetItem removes the key
 * when given a default. GetOrCreateItem stores a factory result only if it is not default, and
 * every enumeration skips defaults and sorts by the position keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Core.Matrix
{
	/// <summary>
	/// A sparse matrix that keeps its items in a dictionary by position. GetOrCreateItem fills an
	/// empty cell from the item factory. Disposing it disposes the items it holds.
	/// </summary>
	public class DictionaryMatrix<TItem> : IMatrixWithSetItem<TItem>, IDisposable
	{
		private readonly Dictionary<MatrixPos, TItem> _items = new Dictionary<MatrixPos, TItem>();
		private readonly Func<MatrixPos, TItem> _itemFactory;

		/// <summary>
		/// Without an explicit range the matrix covers MatrixRange.Max.
		/// </summary>
		public DictionaryMatrix(Func<MatrixPos, TItem> itemFactory)
			: this(MatrixRange.Max, itemFactory)
		{
		}

		public DictionaryMatrix(MatrixRange range, Func<MatrixPos, TItem> itemFactory)
		{
			Range = range;
			_itemFactory = itemFactory;
		}

		public MatrixRange Range { get; }

		public int NumRows => Range.NumRows;

		public int NumCols => Range.NumCols;

		private static bool IsMissing(TItem item) => EqualityComparer<TItem>.Default.Equals(item, default(TItem));

		public TItem GetItem(MatrixPos position)
		{
			TItem item;
			return _items.TryGetValue(position, out item) ? item : default(TItem);
		}

		public TItem GetOrCreateItem(MatrixPos position, out bool created)
		{
			TItem item;
			// A stored default counts as absent, so the factory is asked again for that cell.
			if (_items.TryGetValue(position, out item) && !IsMissing(item))
			{
				created = false;
				return item;
			}

			// The factory is needed only when a cell must be filled; with a null factory, GetItem
			// and SetItem still work.
			if (_itemFactory == null)
				throw new InvalidOperationException("This matrix has no item factory.");

			item = _itemFactory(position);
			// A factory that returns default reports created as false and leaves the cell empty,
			// so the next call runs the factory again.
			created = !IsMissing(item);
			if (created)
				_items[position] = item;
			return item;
		}

		public void SetItem(MatrixPos position, TItem item)
		{
			if (IsMissing(item))
				_items.Remove(position);
			else
				_items[position] = item;
		}

		private IEnumerable<KeyValuePair<MatrixPos, TItem>> Sorted(MatrixRange range)
		{
			return _items.Where(p => range.Contains(p.Key) && !IsMissing(p.Value)).OrderBy(p => p.Key);
		}

		public IEnumerable<TItem> Items => Sorted(Range).Select(p => p.Value);

		public IEnumerable<TItem> ItemsInRange(MatrixRange subRange) => Sorted(subRange).Select(p => p.Value);

		public IEnumerable<IItemWithMatrixPos<TItem>> ItemsWithPosition(MissingItemHandling missingItemHandling)
		{
			return ItemsInRangeWithPosition(Range, missingItemHandling);
		}

		public IEnumerable<IItemWithMatrixPos<TItem>> ItemsInRangeWithPosition(MatrixRange subRange, MissingItemHandling missingItemHandling)
		{
			if (missingItemHandling == MissingItemHandling.Skip)
				return Sorted(subRange).Select(p => ItemWithMatrixPos.Create(p.Key, p.Value));

			// The other handlings visit every cell of subRange, empty ones included. The select is
			// deferred, so with Create the factory runs and the dictionary grows only as the
			// result is enumerated.
			return subRange.Cells.Select(pos =>
			{
				if (missingItemHandling == MissingItemHandling.Create)
				{
					bool created;
					var item = GetOrCreateItem(pos, out created);
					return ItemWithMatrixPos.Create(pos, item, created);
				}
				return ItemWithMatrixPos.Create(pos, GetItem(pos));
			});
		}

		public void Clear()
		{
			_items.Clear();
		}

		public void ClearRange(MatrixRange range)
		{
			// The keys are copied with ToList before any removal, because the dictionary cannot be
			// changed while its Keys are being enumerated.
			foreach (var pos in _items.Keys.Where(range.Contains).ToList())
				_items.Remove(pos);
		}

		public void Dispose()
		{
			// The items are copied first: an item's Dispose may call back into its owner.
			foreach (var item in _items.Values.OfType<IDisposable>().ToList())
				item.Dispose();
			// Clearing after disposal leaves the matrix holding none of the disposed items.
			_items.Clear();
		}
	}
}
