using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Core.Matrix
{
	public static class MatrixRangeExtensions
	{
		/// <summary>
		/// The smallest range that holds all the positions; InvalidRange when there are none.
		/// </summary>
		public static MatrixRange Union(this IEnumerable<MatrixPos> positions)
		{
			int row1 = int.MaxValue, col1 = int.MaxValue, row2 = int.MinValue, col2 = int.MinValue;
			var any = false;
			foreach (var pos in positions)
			{
				any = true;
				row1 = Math.Min(row1, pos.Row);
				col1 = Math.Min(col1, pos.Column);
				row2 = Math.Max(row2, pos.Row);
				col2 = Math.Max(col2, pos.Column);
			}
			return any ? new MatrixRange(row1, col1, row2, col2) : MatrixRange.InvalidRange;
		}

		private static MatrixPos PositionAt(MatrixRange range, long index)
		{
			var numCols = range.NumCols;
			return new MatrixPos(range.Row1 + (int)(index / numCols), range.Column1 + (int)(index % numCols));
		}

		private static long CellCount(MatrixRange range)
		{
			return range.Invalid ? 0 : (long)range.NumRows * range.NumCols;
		}

		public static MatrixPos RandomPosition(this MatrixRange range, Random rnd)
		{
			var cells = CellCount(range);
			if (cells <= 0)
				throw new ArgumentException("The range holds no cells.", nameof(range));
			return PositionAt(range, (long)(rnd.NextDouble() * cells) % cells);
		}

		/// <summary>
		/// count different positions of the range in random order; a range with fewer cells
		/// throws ArgumentException.
		/// </summary>
		public static IEnumerable<MatrixPos> UnOrderedRandomPositions(this MatrixRange range, int count, Random rnd)
		{
			var cells = CellCount(range);
			if (count < 0 || count > cells)
				throw new ArgumentException(string.Format("The range holds {0} cells, so {1} different positions cannot be chosen.", cells, count), nameof(count));

			var chosen = new HashSet<long>();
			var result = new List<MatrixPos>(count);
			while (result.Count < count)
			{
				var index = (long)(rnd.NextDouble() * cells) % cells;
				if (chosen.Add(index))
					result.Add(PositionAt(range, index));
			}
			return result;
		}

		public static IEnumerable<MatrixPos> UnOrderedRandomPositions(this MatrixRange range, int count, int randomNumberSeed)
		{
			return range.UnOrderedRandomPositions(count, new Random(randomNumberSeed));
		}

		/// <summary>
		/// As UnOrderedRandomPositions, sorted row by row.
		/// </summary>
		public static IEnumerable<MatrixPos> OrderedRandomPositions(this MatrixRange range, int count, Random rnd)
		{
			return range.UnOrderedRandomPositions(count, rnd).OrderBy(p => p).ToList();
		}

		public static IEnumerable<MatrixPos> OrderedRandomPositions(this MatrixRange range, int count, int randomNumberSeed)
		{
			return range.OrderedRandomPositions(count, new Random(randomNumberSeed));
		}
		/// <summary>
		/// The smallest range that holds both ranges.
		/// </summary>
		public static MatrixRange Union(this MatrixRange range, MatrixRange other)
		{
			return new MatrixRange(Math.Min(range.Row1, other.Row1), Math.Min(range.Column1, other.Column1),
				Math.Max(range.Row2, other.Row2), Math.Max(range.Column2, other.Column2));
		}

		/// <summary>
		/// The range with rows and columns swapped: rows 1-2 by columns 3-7 gives rows 3-7 by
		/// columns 1-2.
		/// </summary>
		public static MatrixRange Transpose(this MatrixRange range)
		{
			return new MatrixRange(range.Column1, range.Row1, range.Column2, range.Row2);
		}
	}

}
