using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Matrix.Rx;
using Sollavo.Core.Values;

namespace Sollavo.Core.Matrix
{
    /// <summary>
    /// Extension helpers over IMatrix grids; positions are 1-based, so InBounds-style checks reject
    /// row or column 0.
    /// </summary>
    public static class MatrixExtensions
    {
        /// <summary>
        /// colIndices are 1-based column numbers where a negative value sorts that column
        /// descending; 0 cannot carry a direction. Returns negative, zero or positive; the first
        /// column that differs decides.
        /// </summary>
        public static int CompareRowsBySelectedColumns<T>(this IMatrix<T> array, IEnumerable<int> colIndices, int row1, int row2, Func<T, T, int> comparer)
        {
            foreach (var colIndex in colIndices)
            {
                // Example: colIndex -3 gives descending -1 and correctedColIndex 3, so column 3 is
                // read and the comparison is negated.
                var descending = colIndex < 0 ? -1 : 1;
                var correctedColIndex = colIndex * descending;

                var t1 = array.GetItem(MatrixPos.Create(row1, correctedColIndex));
                var t2 = array.GetItem(MatrixPos.Create(row2, correctedColIndex));
                int result;

                // Empty Variants are ordered before the descending factor is applied, so they go
                // last both ascending and descending. When both are empty the comparer decides.
                if (t1 is Variant && t2 is Variant)
                {
                    var variant1 = t1 as Variant;
                    var variant2 = t2 as Variant;

                    if (variant1.IsEmpty && !variant2.IsEmpty)
                    {
                        // place empty cells at the end of the sequence, regardless of sort order
                        return 1;
                    }
                    else if (variant2.IsEmpty && !variant1.IsEmpty)
                    {
                        return -1;
                    }
                }

                // Flipping the comparer's sign here reverses the order for a descending column.
                result = descending * comparer(t1, t2);

                // Any result below -1 becomes -1, so it still counts as "less than" and this
                // column decides the order.
                if (result < -1)
                {
                    result = -1;
                }

                if (result != 0)
                {
                    return result;
                }
            }
            // Every selected column tied, or colIndices was empty.
            return 0;
        }



        /// <summary>
        /// The factory takes a MatrixPos, so FlatMatrix can build items for positions it has no
        /// item for.
        /// </summary>
        public static IMatrix<TItem> Flatten<TItem>(
            this IMatrix<TItem> source,
            Func<MatrixPos, TItem> factory) where TItem : class
        {
            return new FlatMatrix<TItem>(source, factory);
        }

        public static MatrixObserver<TItem> WithObservable<TItem>(this IMatrix<TItem> matrix)
        {
            return new MatrixObserver<TItem>(matrix);
        }


        /// <summary>
        /// Given a 2-column orderedPositions sequence on a 1-D range returns the complement in that 1-D range including the specified endpoints if not already.
        /// </summary>
        public static IEnumerable<MatrixPos> Complement(this IEnumerable<MatrixPos> orderedPositions, MatrixRange range)
        {
            // The enumerator walks the positions once; the loop below only works if they come in
            // the range's cell order.
            var e = orderedPositions.GetEnumerator();

            // An empty input yields nothing, not the whole range.
            if (e.MoveNext())
            {
                var currentPos = e.Current;

                // Cells before the first given position are part of the complement.
                if (currentPos > range.Cell1)
                {
                    foreach (var pos in range.PositionsBefore(currentPos))
                    {
                        yield return pos;
                    }
                }

                // Each step compares a position with the one before it; only a gap between them
                // produces output.
                while (e.MoveNext())
                {
                    var previousPosition = currentPos;
                    currentPos = e.Current;

                    // previousPlus1 is a copy so that previousPosition stays as the lower bound
                    // for PositionsBetween.
                    var previousPlus1 = previousPosition;
                    // increment the position unless we hit the end boundary then no more results
                    if (range.IncrementCellPos(ref previousPlus1))
                    {
                        // if they are not consecutive
                        if (currentPos != previousPlus1)
                        {
                            // Only the cells strictly between two given positions are returned;
                            // the positions themselves are never returned.
                            foreach (var pos in range.PositionsBetween(previousPosition, currentPos))
                            {
                                yield return pos;
                            }
                        }
                    }
                }

                // After the loop currentPos is the last given position, so the remaining tail of
                // the range is returned.
                foreach (var pos in range.PositionsAfter(currentPos))
                {
                    yield return pos;
                }
            }
        }


        public static IMatrix<TResult> Adapt<TSource, TResult>(this IMatrix<TSource> inner,
            Func<MatrixPos, TSource, TResult> innerToOuter)
        {
            return new ConvertingMatrixAdapter<TSource, TResult>(inner, innerToOuter);
        }

        /// <summary>
        /// createItem is passed on so cells missing from the dictionary can be made on demand; null
        /// is allowed.
        /// </summary>
        public static IMatrix<TItem> AsMatrix<TItem>(this SortedDictionary<MatrixPos, TItem> container,
            MatrixRange bounds, Func<MatrixPos, TItem> createItem = null) where TItem : class
        {
            var v = new SortedDictionaryToValueMatrix<TItem>(container, bounds, createItem);
            return v.ToValueMatrix();
        }

        public static IMatrix<TItem> AsMatrix<TItem>(this Dictionary<MatrixPos, TItem> container, MatrixRange bounds,
            Func<MatrixPos, TItem> createItem = null) where TItem : class
        {
            var v = new DictionaryToValueMatrix<TItem>(container, bounds, createItem);
            return v.ToValueMatrix();
        }

        public static IMatrix<TItem> AsMatrix<TItem>(this ICanAdaptToValueMatrix<TItem> container) where TItem : class
        {
            return new BasicMatrixAdapter<TItem>(container);
        }

        public static IMatrix<TItem> AsMatrix<TItem>(this ICanAdaptToValueMatrixEnhanced<TItem> container) where TItem : class
        {
            return new EnhancedMatrixAdapter<TItem> (container);
        }

        /// <summary>
        /// Duplicate keys do not throw here: a later item with the same position replaces an
        /// earlier one.
        /// </summary>
        public static IMatrix<TItem> ToMatrix<TItem>(this IEnumerable<TItem> items, Func<TItem, MatrixPos> keyExtractor,
            MatrixRange range) where TItem : class
        {
            var dict = new SortedDictionary<MatrixPos, TItem>();
            foreach (var item in items)
            {
                var key = keyExtractor(item);
                dict[key] = item;
            }
            return dict.AsMatrix(range);
        }

        public static IMatrix<TItem> ToMatrix<TItem>(this IEnumerable<TItem> items, Func<TItem, MatrixPos> keyExtractor) where TItem:class
        {
            // Unlike the overload with a range, ToDictionary throws on a duplicate position. The
            // bounds are the union of the keys, so an empty input depends on what Union returns
            // for no positions.
            var dict = new SortedDictionary<MatrixPos, TItem>(items.ToDictionary(keyExtractor));
            var range = dict.Keys.Union();
            return AsMatrix(dict, range);
        }



        public static bool RowInBounds<TItem>(this IMatrix<TItem> range, int row)
        {
            // Rows count from 1 to NumRows inclusive; this tests size only, ignoring where the
            // range starts.
            return row > 0 && row <= range.NumRows;
        }

        public static bool ColumnInBounds<TItem>(this IMatrix<TItem> range, int col)
        {
            // Columns count from 1 to NumCols inclusive, ignoring where the range starts.
            return col > 0 && col <= range.NumCols;
        }

        public static bool InBounds<TItem>(this IMatrix<TItem> range, int row, int col)
        {
            return RowInBounds(range, row) && ColumnInBounds(range, col);
        }

        public static bool InBounds<TItem>(this IMatrix<TItem> range, MatrixPos pos)
        {
            return InBounds(range, pos.Row, pos.Column);
        }

        /// <summary>
        /// WARNING: This ignores the offset of the MatrixRanges and only compares the rows and columns.
        /// </summary>        
        public static bool IsSameSize<TItem>(this IMatrix<TItem> range, MatrixRange otherRange)
        {
            return range.NumRows == otherRange.NumRows && range.NumCols == otherRange.NumCols;
        }

        /// <summary>
        /// WARNING: This ignores the offset of the MatrixRanges and only compares the rows and columns.
        /// </summary>        
        public static bool IsSameSize<TItem>(this IMatrix<TItem> range, IMatrix<TItem> otherRange)
        {
            return range.NumRows == otherRange.NumRows && range.NumCols == otherRange.NumCols;
        }


        /// <summary>
        /// The adapter works on the list passed in, not a copy, so later changes to the list show
        /// through and SetItem goes into it.
        /// </summary>
        public static IMatrixWithSetItem<TItem> ToMatrix<TItem>(this IList<TItem> list, bool isColumn)
        {
            return new ListAs1DMatrixAdapter<TItem>(list, isColumn);
        }

        public static IMatrixWithSetItem<TItem> ToMatrix<TItem>(this IList<TItem> list, int numRows, int numCols)
        {
            return new ListAsMatrixAdapter<TItem>(numRows, numCols, list);
        }

        /// <summary>
        /// ToMatrix with a copy, take a snapshot of the list.
        /// </summary>
        public static IMatrix<TItem> ToMatrix<TItem>(this IEnumerable<TItem> list, bool isColumn)
        {
            // ToList takes a snapshot so the matrix is unaffected by later changes to the source
            // sequence.
            return new ListAs1DMatrixAdapter<TItem>(list.ToList(), isColumn);
        }


        /// <summary>
        /// Returns default(TItem) (null) if item not found.
        /// </summary>        
        public static TItem GetItem<TItem>(this IMatrix<TItem> range, MatrixPos pos, bool createIfNotFound = false)
        {
            // createIfNotFound can add an item to the matrix, so a lookup with true is not
            // read-only.
            if (createIfNotFound)
            {
                bool created;
                return range.GetOrCreateItem(pos, out created);
            }
            else
            {
                return range.GetItem(pos);
            }
        }

        /// <summary>
        /// Returns Variant.Empty if item not found.
        /// </summary>        
        public static Sollavo.Core.Values.Variant GetValueOrEmpty(this IMatrix<Values.Variant> range, int row, int col)
        {
            var val = range.GetItem(new MatrixPos(row, col));
            return val ?? Sollavo.Core.Values.Variant.Empty;
        }

        /// <summary>
        /// Returns default(TItem) (null) if item not found.
        /// </summary>        
        public static TItem GetItem<TItem>(this IMatrix<TItem> range, int row, int col, bool createIfNotFound)
        {
            if (createIfNotFound)
            {
                bool created;
                return range.GetOrCreateItem(new MatrixPos(row, col), out created);
            }
            else
            {
                return range.GetItem(new MatrixPos(row, col));
            }
        }

        /// <summary>
        /// Returns default(TItem) (null) if item not found.
        /// </summary>        
        public static TItem GetItem<TItem>(this IMatrix<TItem> range, int row, int col)
        {
            return range.GetItem(new MatrixPos(row, col));
        }

        /// <summary>
        /// If createIfNotFound is false the item and pos will both be null if they do not exist already.
        /// </summary>        
        public static IItemWithMatrixPos<TItem> GetItemWithPos<TItem>(this IMatrix<TItem> range, MatrixPos pos,
            bool createIfNotFound = false)
        {
            if (createIfNotFound)
            {
                bool created;
                return ItemWithMatrixPos.Create(pos, range.GetOrCreateItem(pos, out created), created);
            }
            else
            {
                return ItemWithMatrixPos.Create(pos, range.GetItem(pos));
            }
        }

        /// <summary>
        /// Create a range equal to the whole matrix.
        /// </summary>        
        public static MatrixRange RangePos<TItem>(this IMatrix<TItem> range)
        {
            // Always starts at 1,1, so this range can differ from matrix.Range when the matrix is
            // offset.
            return new MatrixRange(1, 1, range.NumRows, range.NumCols);
        }


        public static IMatrix<TItem> SubRange<TItem>(this IMatrix<TItem> matrix, MatrixRange subRange, bool allowTruncation)
        {
            return new MatrixSubRange<TItem>(matrix, subRange, allowTruncation);
        }


        /// <summary>
        /// Assumes that the universe matrix is unbounded.
        /// </summary>
        public static TItem GetNextItem<TItem>(this IMatrix<TItem> matrix, MatrixPos pos, MatrixDirection direction) where TItem:class
        {
            switch (direction)
            {
                case MatrixDirection.Up:
                    // Up and Left look at one cell at a time and stop at row or column 1; the
                    // matrix's own Row1 or Column1 is not checked.
                    while (pos.Row > 1)
                    {
                        pos = pos.Above;
                        var item = matrix.GetItem(pos);
                        if (item != null)
                        {
                            return item;
                        }
                    }
                    break;
                case MatrixDirection.Left:
                    while (pos.Column > 1)
                    {
                        pos = pos.ToLeft;
                        var item = matrix.GetItem(pos);
                        if (item != null)
                        {
                            return item;
                        }
                    }
                    break;
                case MatrixDirection.Down:
                    // Down and Right search only up to Row2 or Column2 and take the first item in
                    // that range.
                    if (pos.Row < matrix.Range.Row2)
                    {
                        // The range is the cells in pos's column from the row below down to Row2;
                        // example pos (2,5), Row2 10 gives (3,5)-(10,5).
                        var range = new MatrixRange(pos.Below, pos.WithRow(matrix.Range.Row2));
                         return matrix.ItemsInRange(range).FirstOrDefault();
                    }
                    break;
                case MatrixDirection.Right:
                    if (pos.Column < matrix.Range.Column2)
                    {
                        var range = new MatrixRange(pos.ToRight, pos.WithColumn(matrix.Range.Column2));
                        return matrix.ItemsInRange(range).FirstOrDefault();
                    }
                    break;
            }
            // Also reached when the search finds nothing or the direction has no case.
            return default(TItem);
        }

        public static IMatrix<TItem> NormalizedSubRange<TItem>(this IMatrix<TItem> range, MatrixRange subRange, bool allowTruncation)
        {
            return new MatrixSubRangeNormalized<TItem>(range, subRange, allowTruncation);
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException if any part of the aggregator is outside of the boundaries of the matrix.
        /// </summary>
        public static void ThrowIfOutOfRange<TItem>(this IMatrix<TItem> range, MatrixPos pos)
        {
            // Checks against 1..NumRows by 1..NumCols from RangePos, not against an offset Range.
            range.RangePos().ThrowIfOutOfRange(pos);
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException if any part of the aggregator is outside of the boundaries of the matrix.
        /// </summary>
        public static void ThrowIfOutOfRange<TItem>(this IMatrix<TItem> range, MatrixRange containedRange)
        {
            range.RangePos().ThrowIfNotContained(containedRange);
        }


        /// <summary>
        /// Zips up a range with itself but places each successive item 'offset' based on the top-left of their respective ranges.
        /// </summary>        
        /// <param name="includeAllCells">If the ranges are not the same size then the resulting enumerable will contain skipped items if true or will stop once one of the ranges is exhausted.</param>
        public static IEnumerable<Tuple<IItemWithMatrixPos<TItem1>, IItemWithMatrixPos<TItem2>>> Zipper<TItem1, TItem2>(
            bool includeAllCells,
            IMatrix<TItem1> range1,
            MissingItemHandling missingItemHandling1,
            IMatrix<TItem2> range2,
            MissingItemHandling missingItemHandling2)
        {
            // Only the size must match; the two ranges can start in different places.
            if (!range1.IsSameSize(range2.RangePos()))
            {
                throw new ArgumentOutOfRangeException("range2", "range2 must have the same dimensions as range1");
            }


            // ReturnNull and Create give an entry for every cell; any other handling gives only
            // cells that hold an item.
            var range1AllCells = missingItemHandling1 == MissingItemHandling.ReturnNull || missingItemHandling1 == MissingItemHandling.Create;
            var range2AllCells = missingItemHandling2 == MissingItemHandling.ReturnNull || missingItemHandling2 == MissingItemHandling.Create;

            if (range1AllCells && range2AllCells)
            {
                if (includeAllCells)
                {
                    // When both sides give every cell, pairing in order of position is enough.
                    return ZipperFullRangesAllCells(range1, range2, missingItemHandling1, missingItemHandling2);
                }
                return ZipperFullRanges(range1, range2, missingItemHandling1, missingItemHandling2);
            }
            
            if (range1AllCells)
            {
                return ZipperAllRange1(range1, range2, missingItemHandling1, missingItemHandling2);
            }
            
            if (range2AllCells)
            {
                return ZipperAllRange2(range1, range2, missingItemHandling1, missingItemHandling2);
            }

            return ZipperWithSkipOnBothRanges(range1, range2, missingItemHandling1, missingItemHandling2);
        }


        /// <summary>
        /// Both sides give only present items: advance whichever side is behind until the positions
        /// match, and return only shared positions. Both sequences must be in position order.
        /// </summary>
        private static IEnumerable<Tuple<IItemWithMatrixPos<TItem1>, IItemWithMatrixPos<TItem2>>> 
            ZipperWithSkipOnBothRanges<TItem1, TItem2>(IMatrix<TItem1> range1, IMatrix<TItem2> range2, MissingItemHandling missingItemHandling1, MissingItemHandling missingItemHandling2)
        {
                var range1Seq = range1.ItemsWithPosition(missingItemHandling1);
                var range2Seq = range2.ItemsWithPosition(missingItemHandling2);

                var enum1 = range1Seq.GetEnumerator();
                var enum2 = range2Seq.GetEnumerator();

                // Get the first item from each range, there may not be one in both ranges.
                while (enum1.MoveNext() && enum2.MoveNext())
                {
                    // try to get them both to the same position and only yield if both exist at that position

                    var range1Pos = enum1.Current.Position;
                    var range2Pos = enum2.Current.Position;

                    // Each inner loop moves only the side that is behind, so the positions always
                    // move forward and the loop ends when they meet or a side runs out.
                    while (range1Pos != range2Pos)
                    {
                        while (range1Pos < range2Pos)
                        {
                            if (!enum1.MoveNext())
                            {
                                yield break;
                            }
                            range1Pos = enum1.Current.Position;
                        }

                        while (range2Pos < range1Pos)
                        {
                            if (!enum2.MoveNext())
                            {
                                yield break;
                            }
                            range2Pos = enum2.Current.Position;
                        }
                    }

                    // Positions are compared directly, with no offset, so this only pairs cells
                    // correctly when both ranges start in the same place.
                    yield return new Tuple<IItemWithMatrixPos<TItem1>, IItemWithMatrixPos<TItem2>>(enum1.Current, enum2.Current);
                }

        }


        /// <summary>
        /// range1 may be sparse; every cell in range2 can be read, so each range1 item is matched
        /// to range2 at the same offset from its top-left cell.
        /// </summary>
        private static IEnumerable<Tuple<IItemWithMatrixPos<TItem1>, IItemWithMatrixPos<TItem2>>>
            ZipperAllRange2<TItem1, TItem2>(IMatrix<TItem1> range1, IMatrix<TItem2> range2, MissingItemHandling missingItemHandling1, MissingItemHandling missingItemHandling2)
        {            
            var range1Seq = range1.ItemsWithPosition(missingItemHandling1);

            foreach (var i1 in range1Seq)
            {
                var range1Pos = i1.Position;
                // Example: range1 starting at (2,2) and range2 at (5,1): item at (3,4) maps to
                // (3,4)-(2,2)+(5,1) = (6,3).
                var translatedRange1Pos = i1.Position - range1.Range.Cell1 + range2.Range.Cell1;

                switch (missingItemHandling2)
                {
                    case MissingItemHandling.Create:
                        bool created;
                        var item2 = range2.GetOrCreateItem(translatedRange1Pos, out created);
                        yield return new Tuple<IItemWithMatrixPos<TItem1>, IItemWithMatrixPos<TItem2>>(
                            ItemWithMatrixPos.Create(range1Pos, i1.Item),
                            ItemWithMatrixPos.Create(translatedRange1Pos, item2, created));
                        continue;
                    case MissingItemHandling.ReturnNull:
                        yield return new Tuple<IItemWithMatrixPos<TItem1>, IItemWithMatrixPos<TItem2>>(
                            ItemWithMatrixPos.Create(range1Pos, i1.Item),
                            ItemWithMatrixPos.Create(translatedRange1Pos, range2.GetItem(translatedRange1Pos)));
                        continue;
                    default:
                        // Only Create and ReturnNull reach here through Zipper; any other handling
                        // throws.
                        throw new ArgumentOutOfRangeException();
                }
            }

        }

        /// <summary>
        /// Mirror of ZipperAllRange2: range2 drives and each of its positions is moved into
        /// range1's frame.
        /// </summary>
        private static IEnumerable<Tuple<IItemWithMatrixPos<TItem1>, IItemWithMatrixPos<TItem2>>>
            ZipperAllRange1<TItem1, TItem2>(IMatrix<TItem1> range1, IMatrix<TItem2> range2, MissingItemHandling missingItemHandling1, MissingItemHandling missingItemHandling2)
        {            
            var range2Seq = range2.ItemsWithPosition(missingItemHandling2);

            foreach (var i2 in range2Seq)
            {                
                var translatedRange2Pos = i2.Position - range2.Range.Cell1 + range1.Range.Cell1;
                var range2Pos = i2.Position;

                switch (missingItemHandling1)
                {
                    case MissingItemHandling.Create:
                        bool created;
                        
                        var item1 = range1.GetOrCreateItem(translatedRange2Pos, out created);
                        yield return new Tuple<IItemWithMatrixPos<TItem1>, IItemWithMatrixPos<TItem2>>(
                            ItemWithMatrixPos.Create(translatedRange2Pos, item1, created),
                            ItemWithMatrixPos.Create(range2Pos, i2.Item));
                        continue;
                    case MissingItemHandling.ReturnNull:
                        yield return new Tuple<IItemWithMatrixPos<TItem1>, IItemWithMatrixPos<TItem2>>(
                            ItemWithMatrixPos.Create(translatedRange2Pos, range1.GetItem(translatedRange2Pos)),
                            ItemWithMatrixPos.Create(range2Pos, i2.Item));
                        continue;
                    default:
                        // Only Create and ReturnNull reach here through Zipper; any other handling
                        // throws.
                        throw new ArgumentOutOfRangeException();
                }
            }
        }


        /// <summary>
        /// Pairs the two sequences by index, not by position; this is only right when both give
        /// every cell in the same order over ranges of the same size. It stops at the shorter
        /// sequence.
        /// </summary>
        public static IEnumerable<Tuple<IItemWithMatrixPos<TItem1>, IItemWithMatrixPos<TItem2>>>
            ZipperFullRangesAllCells<TItem1, TItem2>(IMatrix<TItem1> range1, IMatrix<TItem2> range2, MissingItemHandling missingItemHandling1, MissingItemHandling missingItemHandling2)
        {
            var range1Seq = range1.ItemsWithPosition(missingItemHandling1);
            var range2Seq = range2.ItemsWithPosition(missingItemHandling2);

            var enum1 = range1Seq.GetEnumerator();
            var enum2 = range2Seq.GetEnumerator();

            // Get the first item from each range, there may not be one in both ranges.
            while (enum1.MoveNext() && enum2.MoveNext())
            {
                yield return new Tuple<IItemWithMatrixPos<TItem1>, IItemWithMatrixPos<TItem2>>(enum1.Current, enum2.Current);
            }
        }


        /// <summary>
        /// A sorted merge of two position-ordered sequences. With intersectionOnly, only shared
        /// positions are returned; otherwise the side with no item at a position gets default.
        /// </summary>
        public static IEnumerable<Tuple<IItemWithMatrixPos<TItem1>, IItemWithMatrixPos<TItem2>>> Zipper<TItem1, TItem2>(
            IEnumerable<IItemWithMatrixPos<TItem1>> source1, 
            IEnumerable<IItemWithMatrixPos<TItem2>> source2,
            bool intersectionOnly)
        {
            var enum1 = source1.GetEnumerator();
            var enum2 = source2.GetEnumerator();

            var has1 = enum1.MoveNext();
            var has2 = enum2.MoveNext();
            // InvalidCell is only a start value; pos1 and pos2 are read only while has1 and has2
            // are true.
            var pos1 = MatrixPos.InvalidCell;
            var pos2 = MatrixPos.InvalidCell;
            if (has1)
            {
                pos1 = enum1.Current.Position;
            }

            if (has2)
            {
                pos2 = enum2.Current.Position;
            }

            while (has1 || has2)
            {
                // pos1 and pos2 are only valid if has1 and has2 are both true respectively

                // Item only in the first sequence: return it with default(TItem2)
                if (has1 && (!has2 || pos2 > pos1))
                {
                    if (!intersectionOnly)
                    {
                        yield return new Tuple<IItemWithMatrixPos<TItem1>, IItemWithMatrixPos<TItem2>>(enum1.Current, ItemWithMatrixPos.Create(pos1, default(TItem2)));
                    }

                    has1 = enum1.MoveNext();                    
                    if (has1)
                    {
                        pos1 = enum1.Current.Position;
                    }
                    continue;
                }

                // Item only in the second sequence: return default(TItem1) with it
                if (!has1 || pos1 > pos2)
                {
                    if (!intersectionOnly)
                    {
                        yield return new Tuple<IItemWithMatrixPos<TItem1>, IItemWithMatrixPos<TItem2>>(ItemWithMatrixPos.Create(pos2, default(TItem1)), 
                        enum2.Current);
                    }
                    has2 = enum2.MoveNext();
                    if (has2)
                    {
                        pos2 = enum2.Current.Position;
                    }
                    continue;
                }

                // Equal positions: return both and move both sequences forward.
                yield return new Tuple<IItemWithMatrixPos<TItem1>, IItemWithMatrixPos<TItem2>>(enum1.Current, enum2.Current);
                
                has1 = enum1.MoveNext();
                if (has1)
                {
                    pos1 = enum1.Current.Position;
                }
                has2 = enum2.MoveNext();
                if (has2)
                {
                    pos2 = enum2.Current.Position;
                }
            }
        }



        /// <summary>
        /// Merges the present items of both ranges by position, with no offset. A position missing
        /// on one side is created there with Create, or set to default otherwise.
        /// </summary>
        public static IEnumerable<Tuple<IItemWithMatrixPos<TItem1>, IItemWithMatrixPos<TItem2>>>
            ZipperFullRanges<TItem1, TItem2>(IMatrix<TItem1> range1, IMatrix<TItem2> range2, MissingItemHandling missingItemHandling1, MissingItemHandling missingItemHandling2)
        {
            // Both sides are read with Skip; the handlings passed in only decide what fills a gap
            // on the other side.
            var range1Seq = range1.ItemsWithPosition(MissingItemHandling.Skip);
            var range2Seq = range2.ItemsWithPosition(MissingItemHandling.Skip);

            var enum1 = range1Seq.GetEnumerator();
            var enum2 = range2Seq.GetEnumerator();

            bool has1 = enum1.MoveNext();
            bool has2 = enum2.MoveNext();
            var pos1 = MatrixPos.InvalidCell;
            var pos2 = MatrixPos.InvalidCell;

            if (has1)
            {
                pos1 = enum1.Current.Position;
            }

            if (has2)
            {
                pos2 = enum2.Current.Position;
            }

            while (has1 || has2)
            {
                // pos1 and pos2 are only valid if has1 and has2 are both true respectively

                // Item only in the first range: return it with a missing or created second item
                if (has1 && (!has2 || pos2 > pos1))
                {
                    // Only Create adds to range2; ReturnNull and other values give
                    // default(TItem2).
                    if (missingItemHandling2 == MissingItemHandling.Create)
                    {
                        bool created;
                        yield return new Tuple<IItemWithMatrixPos<TItem1>, IItemWithMatrixPos<TItem2>>(
                            enum1.Current, ItemWithMatrixPos.Create(pos1, range2.GetOrCreateItem(pos1, out created), created));
                    }
                    else
                    {
                        yield return new Tuple<IItemWithMatrixPos<TItem1>, IItemWithMatrixPos<TItem2>>(
                            enum1.Current, ItemWithMatrixPos.Create(pos1, default(TItem2)));
                    }

                    has1 = enum1.MoveNext();
                    if (has1)
                    {
                        pos1 = enum1.Current.Position;
                    }

                    continue;
                }

                // Item only in the second range: return a missing or created first item with it
                if (!has1 || pos1 > pos2)
                {
                    if (missingItemHandling1 == MissingItemHandling.Create)
                    {
                        bool created;
                        yield return Tuple.Create(ItemWithMatrixPos.Create(pos2, range1.GetOrCreateItem(pos2, out created), created),
                            enum2.Current);
                    }
                    else
                    {
                        yield return Tuple.Create(ItemWithMatrixPos.Create(pos2, default(TItem1)),
                            enum2.Current);
                    }

                    has2 = enum2.MoveNext();
                    if (has2)
                    {
                        pos2 = enum2.Current.Position;
                    }

                    continue;
                }

                yield return Tuple.Create(enum1.Current, enum2.Current);
             
                has1 = enum1.MoveNext();
                if (has1)
                {
                    pos1 = enum1.Current.Position;
                }
                has2 = enum2.MoveNext();
                if (has2)
                {
                    pos2 = enum2.Current.Position;
                }
            }
        }


        /// <summary>
        /// The row enumerator arrays should not be altered or used after the enumeration passes over them because
        /// it is a live array internally.
        /// </summary>        
        public static IEnumerable<TItem[]> RowsAsArrays<TItem>(this IMatrix<TItem> matrix, bool includeEmptyRows)
        {
            int numCols = matrix.NumCols;

            int currentRow = matrix.Range.Row1;
            // A single array is filled until its row is finished; a new one is made only after a
            // row is returned.
            var row = new TItem[numCols];
            bool rowHadElements = false;

            var startCol = matrix.Range.Column1; // columns for arrays always start at 0 but columns in ranges do not have to.

            foreach (var item in matrix.ItemsWithPosition(MissingItemHandling.Skip))
            {
                // Items come in row order, so every row before the item's row is finished. Skipped
                // empty rows go through the loop too and are returned when includeEmptyRows is
                // set.
                while (item.Position.Row > currentRow)
                {
                    if (includeEmptyRows || rowHadElements)
                    {
                        yield return row;
                    }

                    // Rows at the end of the range will get yield returned outside the bounds of the
                    // while loop so this code will have gotten skipped in that case.
                    row = new TItem[numCols];
                    rowHadElements = false;
                    // This branch runs only when an item in a later row arrives, so trailing rows
                    // are handled after the foreach.
                    ++currentRow;
                }

                row[item.Position.Column - startCol] = item.Item;
                rowHadElements = true;
            }

            var lastRow = matrix.Range.Row2;
            // Returns the last row that had items and then any trailing empty rows, so with
            // includeEmptyRows there are exactly NumRows arrays.
            while (currentRow <= lastRow)
            {
                if (includeEmptyRows || rowHadElements)
                {
                    yield return row;
                }

                // avoid sending the same column twice if the last row it identical otherwise the next turn of the loop would yield
                // the same row array instance again.
                row = new TItem[numCols];
                rowHadElements = false;
                ++currentRow;
            }
        }

        /// <summary>
        /// NOTE: The thisRange and otherRange must be the same size
        /// </summary>        
        public static IEnumerable<Tuple<IItemWithMatrixPos<TThisItem>, IItemWithMatrixPos<TOtherItem>>> Zipper<TThisItem, TOtherItem>(
            this IMatrix<TThisItem> thisRange,
            MissingItemHandling thisRangeMissingItemHandling,
            IMatrix<TOtherItem> otherRange,
            MissingItemHandling otherRangeMissingItemHandling)
        {
            // Passes includeAllCells false; with both handlings ReturnNull or Create this pairs
            // cells by position, not by index.
            return Zipper(false, thisRange, thisRangeMissingItemHandling, otherRange, otherRangeMissingItemHandling);
        }


        /// <summary>
        /// NOTE: The thisRange and otherRange must be the same size
        /// </summary>
        public static void ForEachInOtherRange<TThisItem, TOtherItem>(this IMatrix<TThisItem> thisRange, MissingItemHandling thisRangeMissingItemHandling, IMatrix<TOtherItem> otherRange, Action<MatrixPos, TThisItem, TOtherItem> action)
        {
            // The other range is read with Skip, so only cells present in both are passed to the
            // action.
            Zipper(false, thisRange, thisRangeMissingItemHandling, otherRange, MissingItemHandling.Skip)
                .ForEach(
                    tuple =>
                        action(tuple.Item1.Position, tuple.Item1.Item, tuple.Item2.Item));

        }

        /// <summary>
        /// NOTE: The thisRange and otherRange must be the same size
        /// </summary>
        public static void ForEachInThisRange<TThisItem, TOtherItem>(this IMatrix<TThisItem> thisRange, IMatrix<TOtherItem> otherRange, MissingItemHandling otherRangeMissingItemHandling, Action<MatrixPos, TThisItem, TOtherItem> action)
        {
            // The other range's handling decides whether missing cells are created or passed as
            // null.
            Zipper(false, thisRange, MissingItemHandling.Skip, otherRange, otherRangeMissingItemHandling)
                .ForEach(
                    tuple =>
                        action(tuple.Item1.Position, tuple.Item1.Item, tuple.Item2.Item));
        }

        /// <summary>
        /// Item and position are the same for missingItemHandling.Skip
        /// </summary>        
        public static void ForEach<TItem>(this IMatrix<TItem> range, MissingItemHandling missingItemHandling,
            Action<MatrixPos, TItem> action)
        {
            foreach (var item in range.ItemsWithPosition(missingItemHandling))
            {
                action(item.Position, item.Item);
            }
        }


        /// <summary>
        /// Item and position are the same for missingItemHandling.Skip
        /// May return nulls even for MissingItemHandling.Skip
        /// </summary>
        public static void ForEach<TItem>(this IMatrix<TItem> range, MatrixRange subRange, MissingItemHandling missingItemHandling,
            Action<MatrixPos, TItem> action)
        {
            foreach (var item in range.ItemsInRangeWithPosition(subRange, missingItemHandling))
            {
                action(item.Position, item.Item);
            }
        }

        public static IEnumerable<MatrixElementReference<TItem>> SettableItemsInRange<TItem>(this IMatrixWithSetItem<TItem> range, MatrixRange subRange)
        {
            // Makes one reference per cell in subRange, read lazily; cells need not already exist.
            return subRange.Cells.Select(i => new MatrixElementReference<TItem>(range, i));
        }


        public static IEnumerable<MatrixElementReference<TItem>> SettableItemsInRange<TItem>(this IMatrixWithSetItem<TItem> range)
        {
            return range.Range.Cells.Select(i => new MatrixElementReference<TItem>(range, i));
        }


        /// <summary>
        /// randomNumberSeed defaults to 0, so repeated calls with no seed pick the same positions.
        /// </summary>
        public static void PopulateRandomly<TItem>(this IMatrixWithSetItem<TItem> matrix, int count, bool inOrder, Func<MatrixPos, TItem> itemFactory, int randomNumberSeed = 0)
        {
            // throws ArgumentException if the range does not contain enough unique points.
            var positions = inOrder ? matrix.Range.OrderedRandomPositions(count, randomNumberSeed) : matrix.Range.UnOrderedRandomPositions(count, randomNumberSeed);
            foreach (var position in positions)
            {
                var item = itemFactory(position);
                matrix.SetItem(position, item);
            }
        }

        /// <summary>
        /// Each chosen position is created if missing, then handed to itemSetter to change in
        /// place.
        /// </summary>
        public static void PopulateRandomly<TItem>(this IMatrix<TItem> matrix, int count, bool inOrder, Action<MatrixPos, TItem> itemSetter, int randomNumberSeed = 0)
        {
            // throws ArgumentException if the range does not contain enough unique points.
            var positions = inOrder ? matrix.Range.OrderedRandomPositions(count, randomNumberSeed) : matrix.Range.UnOrderedRandomPositions(count, randomNumberSeed);
            foreach (var position in positions)
            {
                bool created;
                var item = matrix.GetOrCreateItem(position, out created);
                itemSetter(position, item);
            }
        }

        public static void PopulateRangeRandomly<TItem>(this IMatrix<TItem> matrix, MatrixRange range, int count, bool inOrder, Action<MatrixPos, TItem> itemSetter,
            Random rnd)
        {
            // A single position is picked directly without the list of distinct positions.
            if (count == 1)
            {
                var position = range.RandomPosition(rnd);
                bool created;
                var item = matrix.GetOrCreateItem(position, out created);
                itemSetter(position, item);
            }
            else
            {
                // throws ArgumentException if the range does not contain enough unique points.
                var positions = inOrder ? range.OrderedRandomPositions(count, rnd) : range.UnOrderedRandomPositions(count, rnd);
                foreach (var position in positions)
                {
                    bool created;
                    var item = matrix.GetOrCreateItem(position, out created);
                    itemSetter(position, item);
                }
            }
        }


        /// <summary>
        /// Populates an existing output range by matching cells with an input range. If the source range is
        /// empty then nothing happens.
        /// </summary>
        /// <param name="source">Source of items to put into the matrix.</param>
        /// <param name="range">Output matrix</param>
        public static void Populate<TItem>(this IMatrix<TItem> range,
            IEnumerable<IItemWithMatrixPos<TItem>> source, Action<TItem, TItem> setSourceToDest)
        {
            // Positions come from the source; each destination cell is created if missing, then
            // set from the source item.
            foreach (var item in source)
            {
                bool created;
                var destItem = range.GetOrCreateItem(item.Position, out created);
                setSourceToDest(item.Item, destItem);
            }
        }

        /// <summary>
        /// Populates an existing output range by matching cells with an input range. If the source range is
        /// empty then nothing happens.
        /// </summary>
        /// <param name="source">Source of items to put into the matrix.</param>
        /// <param name="range">Output matrix</param>
        public static void Populate<TItem>(this IMatrix<TItem> range,
            IEnumerable<TItem> source, Action<TItem, TItem> setSourceToDest)
        {
            // Order of the items from the source is unpredictable and may vary from one source implementation to the next. 
            var sourceEnum = source.GetEnumerator();
            // Items are laid out in the range's cell order. Extra source items are ignored, and if
            // the source is short the rest of the range is left untouched.
            foreach (var pos in range.Range.Cells)
            {
                if (!sourceEnum.MoveNext())
                {
                    break;
                }
                bool created;
                var destItem = range.GetOrCreateItem(pos, out created);
                setSourceToDest(sourceEnum.Current, destItem);
            }
        }

        public static void Populate<TItem>(this IMatrix<TItem> range,
            Func<TItem> itemFactory, Action<TItem, TItem> setSourceToDest)
        {
            foreach (var pos in range.Range.Cells)
            {
                bool created;
                var destItem = range.GetOrCreateItem(pos, out created);
                // The factory is called once per cell, so each destination is set from a new
                // source item.
                setSourceToDest(itemFactory(), destItem);
            }
        }

        public static void Populate<TItem>(this IMatrix<TItem> range,
            Func<MatrixPos, TItem> itemFactory, Action<TItem, TItem> setSourceToDest)
        {
            foreach (var pos in range.Range.Cells)
            {
                bool created;
                var destItem = range.GetOrCreateItem(pos, out created);
                setSourceToDest(itemFactory(pos), destItem);
            }
        }


        public static void Populate<TItem>(this IMatrixWithSetItem<TItem> range,
            IEnumerable<IItemWithMatrixPos<TItem>> source)
        {
            foreach (var item in source)
            {
                range.SetItem(item.Position, item.Item);
            }
        }

        public static void Populate<TItem>(this IMatrixWithSetItem<TItem> range,
            IEnumerable<TItem> source)
        {
            // Order of the items from the source is unpredictable and may vary from one source implementation to the next. 
            var sourceEnum = source.GetEnumerator();
            // Filling stops early when the source runs out; the remaining cells keep their values.
            foreach (var pos in range.Range.Cells)
            {
                if (!sourceEnum.MoveNext())
                {
                    break;
                }
                range.SetItem(pos, sourceEnum.Current);
            }
        }

        public static void Populate<TItem>(this IMatrixWithSetItem<TItem> range,
            Func<TItem> itemFactory)
        {
            foreach (var pos in range.Range.Cells)
            {
                range.SetItem(pos, itemFactory());
            }
        }

        public static void Populate<TItem>(this IMatrixWithSetItem<TItem> range,
            Func<MatrixPos, TItem> itemFactory)
        {
            foreach (var pos in range.Range.Cells)
            {
                range.SetItem(pos, itemFactory(pos));
            }
        }



        /// <summary>
        /// Note: This does not as whether or not there is more than one filled item per row.
        /// A row with one or more items is populated.
        /// </summary>        
        public static IEnumerable<int> PopulatedRows<TItem>(this IMatrix<TItem> range)
        {
            // Calls ItemsInRange once per row, so the cost grows with the row count even when the
            // matrix is sparse.
            return range.Range.RowRanges.Where(rr => range.ItemsInRange(rr).Any()).Select(r => r.Row1);
        }

        /// <summary>
        /// Note: This does not care whether or not there is more than one filled item per column.
        /// A column with one or more items is populated.
        /// </summary>        
        public static IEnumerable<int> PopulatedColumns<TItem>(this IMatrix<TItem> range)
        {
            return range.Range.ColumnRanges.Where(cr => range.ItemsInRange(cr).Any()).Select(c => c.Column1);
        }




        /// <summary>
        /// Two ranges are 'equal' if they have the same offset, have the same size and 
        /// all the items in the range are equal.
        /// </summary>        
        public static bool IsEqualTo<TLeftItem, TRightItem>(this IMatrix<TLeftItem> left, IMatrix<TRightItem> right, Func<TLeftItem, TRightItem, bool> areItemsEqual)
        {
            // The offset matters here as well as the size: equal contents in ranges at different
            // places are not equal.
            if (left.Range != right.Range)
            {
                return false;
            }            

            // Compares only present items; the same missing cells on both sides still count as
            // equal.
            return
                left.ItemsWithPosition(MissingItemHandling.Skip).SequenceEqual(right.ItemsWithPosition(MissingItemHandling.Skip), (l, r) => l.Position == r.Position && areItemsEqual(l.Item, r.Item));
        }



        /// <summary>
        /// Given a range of items, ordered by position (left-to-right, top-to-bottom), with possibly missing items, 
        /// and a range of potentially null positions fill in missing gaps with an IItemWithPosition with a null item.
        /// Passing MatrixRange.EmptyRangeAtA1 returns an empty sequence. 
        /// It is very important that everything which was passed in actually fits within the passed in range or items will not be filled out properly.
        /// Since the GetNextItem function handles a null range it is OK to call this with a null range.
        /// </summary>        
        public static IEnumerable<IItemWithMatrixPos<TItem>> FillInTheBlanks<TItem>(this IEnumerable<IItemWithMatrixPos<TItem>> sparseItemsFromRange, MatrixRange range, Func<MatrixPos, TItem> generateItem)
        {
            // Output is the input sequence with every gap in range filled by generateItem, so a
            // fully covered range gives one entry per cell. An empty input gives nothing, not a
            // filled range.
            var e = sparseItemsFromRange.GetEnumerator();
            if (e.MoveNext())
            {
                var currentPos = e.Current.Position;

                // The cells before the first item are filled first.
                if (currentPos > range.Cell1)
                {
                    foreach (var pos in range.PositionsBefore(currentPos))
                    {
                        yield return ItemWithMatrixPos.Create(pos, generateItem(pos));
                    }
                }

                // The first item is always returned even if it lies outside range.
                yield return e.Current;

                while (e.MoveNext())
                {
                    var previousPosition = currentPos;
                    currentPos = e.Current.Position;

                    // If the previous position is the range's last cell, no increment happens and
                    // the current item is not returned; items must fit in range.
                    var previousPlus1 = previousPosition;
                    // increment the position unless we hit the end boundary, then no more results
                    if (range.IncrementCellPos(ref previousPlus1))
                    {
                        if (currentPos == previousPlus1)
                        {
                            yield return e.Current;
                        }
                        else
                        {
                            // if they are not consecutive then fill them in
                            foreach (var pos in range.PositionsBetween(previousPosition, currentPos))
                            {
                                yield return ItemWithMatrixPos.Create(pos, generateItem(pos));
                            }
                            yield return e.Current;
                        }
                    }
                }

                // After the last item the rest of the range is filled.
                foreach (var pos in range.PositionsAfter(currentPos))
                {
                    yield return ItemWithMatrixPos.Create(pos, generateItem(pos));
                }
            }            
        }



        public static void SetItem<T>(this IMatrixWithSetItem<T> dest, IItemWithMatrixPos<T> item)
        {
            dest.SetItem(item.Position, item.Item);
        }

        public static void SetItem<T>(this IMatrixWithSetItem<T> dest, int row, int col, T item)
        {
            dest.SetItem(MatrixPos.Create(row, col), item);
        }

        public static void SetMany<T>(this IMatrixWithSetItem<T> dest, IEnumerable<IItemWithMatrixPos<T>> source) where T : class
        {
            foreach (var item in source)
            {
                dest.SetItem(item);
            }
        }

        public static void SimpleClearRange<T>(this IMatrixWithSetItem<T> dest, MatrixRange range)
        {
            // Clipping to dest.Range keeps the clear inside the matrix.
            range = range.Intersection(dest.Range);
            foreach (var item in dest.ItemsInRangeWithPosition(range, MissingItemHandling.Skip))
            {
                // Only cells that hold items are set to default; empty cells are not touched.
                dest.SetItem(item.Position, default(T));
            }
        }


        /// <summary>
        /// This method size constraints may be changed in the future to avoid exceptions.
        /// The calling code is suppose to ensure that the positions in the source do not
        /// exceed the destination (they can be smaller)
        /// PRECONDITION: The source and destination are 'the same size'
        /// </summary>
        /// <param name="dest">Destination for the items</param>        
        /// <param name="source">Source of the items</param>        
        /// <param name="convertSourceToDest">Method for setting up a destination item to be identical to a source item</param>
        /// <param name="clearBeforeCopy">
        /// True if any items that are in the destination before starting but not in the source should be cleared causing the destination
        /// to end up equal to the source.
        /// NOTE: This functionality could easily be exploited to mimic SimpleClearRange in some cases where all the
        ///       destination items are passed in and the same value is set as the destination for all source items.
        /// </param>
        /// <typeparam name="TSource">Matrix type for the source items</typeparam>
        /// <typeparam name="TDest">Matrix type for the destination items</typeparam>
        public static void CopyFrom<TSource, TDest>(this IMatrix<TDest> dest, IMatrix<TSource> source, bool clearBeforeCopy, Func<MatrixPos, TDest, TSource, TDest> convertSourceToDest)
            where TSource : class
            where TDest : class
        {
            // Start and size must both match; a same-sized range placed elsewhere throws.
            if (dest.Range != source.Range)
            {
                throw new InvalidOperationException("Matrices must have the same 'Position'");
            }

            if (clearBeforeCopy)
            {
                // Clearing first makes dest contain exactly source's cells; without it, dest cells
                // missing from source keep their old items.
                dest.Clear();
            }


            foreach (var item in source.ItemsWithPosition(MissingItemHandling.Skip))
            {
                bool created;
                // The return value of convertSourceToDest is not used, so it must change the
                // created destination item in place.
                convertSourceToDest(item.Position, dest.GetOrCreateItem(item.Position, out created), item.Item);
            }
        }


        public static IEnumerable<IItemWithMatrixPos<TItem>> Offset<TItem>(this IEnumerable<IItemWithMatrixPos<TItem>> source, int rowOffset,
            int colOffset)
        {
            // Only positions move; the items are the same objects.
            return source.Select(i => i.Offset(rowOffset, colOffset));
        }

        /// <summary>
        /// Map the elements onto a new range by treating the current origin the same as the newOrigin
        /// </summary>        
        public static IEnumerable<IItemWithMatrixPos<TItem>> MapRelativeTo<TItem>(this IEnumerable<IItemWithMatrixPos<TItem>> source, MatrixPos newOrigin)
        {
            return source.Select(i => i.MapRelativeTo(newOrigin));
        }


        public static IEnumerable<IItemWithMatrixPos<TItem>> MapOriginTo<TItem>(this IEnumerable<IItemWithMatrixPos<TItem>> source, MatrixPos positionForA1)
        {
            return source.Select(i => i.MapOriginTo(positionForA1));
        }

        
        public static IItemWithMatrixPos<TItem> Offset<TItem>(this IItemWithMatrixPos<TItem> pos, int rowOffset,
            int colOffset)
        {
            return ItemWithMatrixPos.Create(pos.Position.Offset(rowOffset, colOffset), pos.Item);
        }

        /// <summary>
        /// Map the elements onto a new range by treating the current origin the same as the newOrigin
        /// </summary>        
        public static IItemWithMatrixPos<TItem> MapRelativeTo<TItem>(this IItemWithMatrixPos<TItem> pos, MatrixPos newOrigin)
        {
            return ItemWithMatrixPos.Create(pos.Position.MapRelativeTo(newOrigin), pos.Item);
        }


        public static IItemWithMatrixPos<TItem> MapOriginTo<TItem>(this IItemWithMatrixPos<TItem> pos, MatrixPos positionForA1)
        {
            return ItemWithMatrixPos.Create(pos.Position.MapOriginTo(positionForA1), pos.Item);
        }


        /// <summary>
        /// Applies a delta in a sparse fashion to a matrix.
        /// </summary>        
        /// <param name="delta">Positional changes - to be applied first, and then changes to items applied on top of that.</param>
        /// <param name="applyDelta">Method to apply a delta change (the calc metric on the item) to the existing item</param>
        public static void ApplyDelta<TItem, TItemDelta>(this IMatrix<TItem> matrix, IValueMatrixDelta<TItemDelta> delta, Action<TItem, TItemDelta> applyDelta)
        {
            // Apply the geometry changes first
            foreach (var change in delta.GeometryChanges)
            {
                switch (change.Action)
                {
                    // Row insertion and deletion are rejected, and the geometry changes applied
                    // before it are not undone.
                    case ValueMatrixGeometryDeltaAction.InsertRows:
                        throw new NotSupportedException("Inserting rows is not supported.");
                    case ValueMatrixGeometryDeltaAction.DeleteRows:
                        throw new NotSupportedException("Deleting rows is not supported.");
                    case ValueMatrixGeometryDeltaAction.ClearAll:
                        matrix.Clear();
                        break;
                    case ValueMatrixGeometryDeltaAction.ClearRange:
                        matrix.ClearRange(change.Range);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            // Then apply item changes
            if (!delta.ItemChanges.Items.Any())
            {
                return;
            }
            // Changes are read with Skip and matrix cells with Create, so every changed position
            // gets a matrix item, mapped from the change's top-left cell to the matrix's.
            foreach (var tuple in delta.ItemChanges.Zipper(MissingItemHandling.Skip, matrix, MissingItemHandling.Create))
            {
                // The zipper pairs the delta first and the matrix second, so the order of the
                // tuple items is swapped for applyDelta.
                applyDelta(tuple.Item2.Item, tuple.Item1.Item);
            }
        }
        /// <summary>
        /// The items that are present, each with its position (missing items are skipped).
        /// </summary>
        public static IEnumerable<IItemWithMatrixPos<TItem>> ItemsWithPosition<TItem>(this IMatrix<TItem> matrix)
        {
            return matrix.ItemsWithPosition(MissingItemHandling.Skip);
        }
    }

}
