using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Core.Matrix.Rx
{
	/// <summary>
	/// Shows a sparse matrix as a full one: every cell of the source's range has an item, made by
	/// the factory where the source has none. Made items are kept, so a cell gives the same item
	/// each time; they are not written to the source.
	/// </summary>
	public class FlatMatrix<TItem> : IMatrix<TItem> where TItem : class
	{
		private readonly IMatrix<TItem> _source;
		private readonly Func<MatrixPos, TItem> _factory;
		private readonly Dictionary<MatrixPos, TItem> _made = new Dictionary<MatrixPos, TItem>();

		public FlatMatrix(IMatrix<TItem> source, Func<MatrixPos, TItem> factory)
		{
			_source = source ?? throw new ArgumentNullException(nameof(source));
			_factory = factory ?? throw new ArgumentNullException(nameof(factory));
		}

		public MatrixRange Range => _source.Range;

		public int NumRows => _source.NumRows;

		public int NumCols => _source.NumCols;

		public TItem GetItem(MatrixPos position)
		{
			var item = _source.GetItem(position);
			if (item != null)
				return item;

			if (!_made.TryGetValue(position, out item))
			{
				item = _factory(position);
				_made.Add(position, item);
			}
			return item;
		}

		public TItem GetOrCreateItem(MatrixPos position, out bool created)
		{
			created = false;
			return GetItem(position);
		}

		public IEnumerable<TItem> Items => Range.Cells.Select(GetItem);

		public IEnumerable<TItem> ItemsInRange(MatrixRange subRange) => subRange.Cells.Select(GetItem);

		public IEnumerable<IItemWithMatrixPos<TItem>> ItemsWithPosition(MissingItemHandling missingItemHandling)
		{
			return ItemsInRangeWithPosition(Range, missingItemHandling);
		}

		/// <summary>
		/// Every cell has an item, so how missing items are handled makes no difference.
		/// </summary>
		public IEnumerable<IItemWithMatrixPos<TItem>> ItemsInRangeWithPosition(MatrixRange subRange, MissingItemHandling missingItemHandling)
		{
			return subRange.Cells.Select(pos => ItemWithMatrixPos.Create(pos, GetItem(pos)));
		}

		public void Clear()
		{
			_source.Clear();
			_made.Clear();
		}

		public void ClearRange(MatrixRange range)
		{
			_source.ClearRange(range);
			foreach (var pos in _made.Keys.Where(range.Contains).ToList())
				_made.Remove(pos);
		}
	}
}
