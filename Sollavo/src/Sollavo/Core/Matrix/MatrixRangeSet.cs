/*
 * Keeps a grid's covered cells as a sorted list of non-overlapping rectangles, each carrying one
 * data value, and lets subclasses merge a new rectangle in through UpdateRange. Each stored
 * rectangle is popped in turn and checked against the still-unmatched pieces of the new one. An
 * overlap becomes its own rectangle with updated data, while Split cuts the remainders of both
 * sides into smaller rectangles that go back into the loop. Pieces that overlapped nothing are
 * reported to the optional callback and stored with the initial data, and an optional predicate
 * then filters the result. Lookups scan all rectangles linearly.
 */
using Sollavo.Core.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Core.Matrix
{
    /// <summary>
    /// Used to store a number of ranges of values in a grid.
    /// Each cell of the grid belongs to at most one stored range, which carries the data for that cell.
    /// Optionally, a callback lets you control whether a range should be kept or not.
    /// </summary>
    public class MatrixRangeSet<T>
    {
        /// <summary>
        /// Invoked from UpdateRange only for pieces of a new range that overlapped no stored range;
        /// the parameterless constructor leaves it null, and then nothing is reported.
        /// </summary>
        private readonly Action<MatrixRange> _onRangeAdded;

        /// <summary>
        /// One ordering shared by all three lists, so items moved between them by AddFrom or by
        /// swapping stay in a single consistent order.
        /// </summary>
        private static int RangeComparer(MatrixRangeWithData<T> arg1, MatrixRangeWithData<T> arg2)
        {
            return arg1.Range.CompareTo(arg2.Range);
        }

        /// <summary>
        /// Current contents, kept free of overlaps so each cell belongs to at most one entry; not
        /// readonly because UpdateRange swaps it with _processed.
        /// </summary>
        protected SortedIntrusiveList<MatrixRangeWithData<T>> Ranges =
            new SortedIntrusiveList<MatrixRangeWithData<T>>(RangeComparer);

        /// <summary>
        /// Scratch list that collects the finished result of one UpdateRange call and is cleared at
        /// the start of the next.
        /// </summary>
        private SortedIntrusiveList<MatrixRangeWithData<T>> _processed =
            new SortedIntrusiveList<MatrixRangeWithData<T>>(RangeComparer);

        /// <summary>
        /// Pieces of the incoming range that have not yet met a stored range; each carries the
        /// initial data.
        /// </summary>
        private readonly SortedIntrusiveList<MatrixRangeWithData<T>> _newRanges =
            new SortedIntrusiveList<MatrixRangeWithData<T>>(RangeComparer);

        public MatrixRangeSet(Action<MatrixRange> onRangeAdded)
        {
            _onRangeAdded = onRangeAdded;
        }

        public MatrixRangeSet()
        {
        }

        /// <summary>
        /// Since stored ranges never overlap, each covered cell is yielded once.
        /// </summary>
        public IEnumerable<MatrixPos> Cells => Ranges.Items.SelectMany(r => r.Range.Cells);

        public bool Contains(MatrixPos pos)
        {
            // Linear scan, so the cost grows with how fragmented the set has become.
            return Ranges.Items.Any(r => r.Range.Contains(pos));
        }

        public T Data(MatrixPos pos)
        {
            // At most one range holds the cell, so the first match is the answer; an uncovered
            // cell yields default(T), e.g. 0 for int or null for a list.
            return Ranges.Items.Where(r => r.Range.Contains(pos))
                .Select(r => r.Data)
                .FirstOrDefault();
        }

        protected void UpdateRange(MatrixRange newRange, T initialData, Func<T, T> updateData,
            Func<MatrixRangeWithData<T>, bool> keepPredicate = null)
        {
            // Resets the scratch lists so nothing from the previous call is carried into this one.
            _processed.Clear();
            _newRanges.Clear();

            _newRanges.Add(new MatrixRangeWithData<T>(newRange, initialData));

            // Ranges works as a queue: it is drained from the front while Split may push leftover
            // pieces back in, so the loop ends only when every stored piece has been compared.
            while (!Ranges.IsEmpty)
            {
                var outerRange = Ranges.PopFront();
                var foundDisjoint = false;
                // Only the first intersecting new piece is handled per pass; the popped range's
                // remainders return to Ranges, so any other new pieces they overlap are met when
                // those remainders are popped.
                foreach (var innerRange in _newRanges.Items)
                {
                    if (outerRange.Range.Intersects(innerRange.Range))
                    {
                        // Cells covered by both the stored range and this new piece; they get the
                        // updated data.
                        var inner = outerRange.Range.Intersection(innerRange.Range);


                        // updateData works from the stored value, not from initialData; with the
                        // refCount + 1 updater a stored 2 becomes 3.
                        var newData = updateData.Invoke(outerRange.Data);
                        _processed.Add(new MatrixRangeWithData<T>(inner, newData));
                        // The overlap now lives in _processed, so the new piece is dropped and
                        // only its remainders, added by Split below, stay pending.
                        _newRanges.Remove(innerRange);

                        // all of the leftovers of the processed range should be processed further
                        Split(outerRange, inner, Ranges);

                        // all of the leftovers of the new range need to include the new data
                        // note: this might result in some intersections to not be detected
                        // as we are only adding to the new list we are iterating, not the old one
                        Split(innerRange, inner, _newRanges);


                        // Set when an overlap was handled, which skips the branch below that keeps
                        // the popped range unchanged.
                        foundDisjoint = true;
                        // Stops the scan right after Remove and Split changed _newRanges, so
                        // iteration does not go on over the altered list.
                        break;
                    }
                }

                // No pending new piece touches this stored range, so it keeps both its shape and
                // its data.
                if (!foundDisjoint)
                {
                    // the range does not intersect with anything
                    _processed.Add(outerRange);
                }
            }

            // let's notify about any new ranges that weren't found
            if (_onRangeAdded != null)
            {
                // Whatever is still pending covered no stored cell, so these are the areas the set
                // did not hold before.
                foreach (var matrixRange in _newRanges.Items)
                {
                    _onRangeAdded.Invoke(matrixRange.Range);
                }
            }

            // The unmatched pieces join the result with initialData before filtering, so
            // keepPredicate sees them too.
            _processed.AddFrom(_newRanges);

            // With a predicate, the result is moved back one by one into the emptied Ranges and
            // rejected items are dropped; the predicate may also raise callbacks.
            if (keepPredicate != null)
            {
                Ranges.Clear();
                while (!_processed.IsEmpty)
                {
                    var r = _processed.PopFront();
                    if (keepPredicate.Invoke(r))
                    {
                        Ranges.Add(r);
                    }
                }
            }
            else
            {
                (Ranges, _processed) = (_processed, Ranges);
            }
        }


        /// <summary>
        /// Take an outer range, and split it into a number of 
        /// ranges around an inner range
        ///
        ///               Col1  Col2         ColDest2
        ///                 v     v              V
        ///              ooooooooooooooo
        /// Row1 ->    oooooooooooooooooooo
        ///            oooooooiiiiiiioooooo
        ///            oooooooiiiiiiioooooo
        /// Row2 ->    oooooooiiiiiiioooooo
        /// RowDest2-> ooooooooooooooooooooo
        ///                oooooooooooo
        /// </summary>
        private static void Split(MatrixRangeWithData<T> outerWithWithData, MatrixRange inner,
            SortedIntrusiveList<MatrixRangeWithData<T>> destList)
        {
            // inner is the intersection, so it lies inside outer; each test below asks whether
            // inner reaches that edge of outer, and the combination picks one of sixteen cases
            // that add zero to four pieces covering outer minus inner. TruncateBelow(inner.Row1)
            // keeps the rows before inner and TruncateAbove(inner.Row2) the rows after it, which
            // is why bands beside inner use Row1 - 1 and Row2 + 1.
            var outerRange = outerWithWithData.Range;
            // Despite the variable name this is the split range's data value; every piece carries
            // it unchanged.
            var newDataFunc = outerWithWithData.Data;
            if (inner.Column1 == outerRange.Column1)
            {
                if (inner.Row1 == outerRange.Row1)
                {
                    if (inner.Column2 == outerRange.Column2)
                    {
                        // Inner equals outer, so no remainder exists and nothing is added.
                        if (inner.Row2 == outerRange.Row2)
                        {
                            // identical and not destroyed
                        }
                        else
                        {
                            // destHiOnly
                            destList.Add(new MatrixRangeWithData<T>(outerRange.TruncateAbove(inner.Row2), newDataFunc));
                        }
                    }
                    else
                    {
                        if (inner.Row2 == outerRange.Row2)
                        {
                            // destWide
                            destList.Add(new MatrixRangeWithData<T>(outerRange.TruncateLeft(inner.Column2),
                                newDataFunc));
                        }
                        else
                        {
                            // Inner touches top and left: the strip right of inner on inner's
                            // rows, then the full-width band below.
                            destList.Add(new MatrixRangeWithData<T>(outerRange.TruncateLeft(inner.Column2)
                                .TruncateBelow(inner.Row2 + 1), newDataFunc)); // top right
                            destList.Add(new MatrixRangeWithData<T>(outerRange.TruncateAbove(inner.Row2),
                                newDataFunc));
                        }
                    }
                }
                else
                {
                    // range1BelowInner
                    if (inner.Column2 == outerRange.Column2)
                    {
                        if (inner.Row2 == outerRange.Row2)
                        {
                            // Inner spans the full width down to the bottom, so only the band
                            // above remains.
                            destList.Add(new MatrixRangeWithData<T>(outerRange.TruncateBelow(inner.Row1),
                                newDataFunc));
                        }
                        else
                        {
                            // verticalIntersectionDestHiOnly
                            destList.Add(new MatrixRangeWithData<T>(outerRange.TruncateBelow(inner.Row1),
                                newDataFunc));
                            destList.Add(new MatrixRangeWithData<T>(outerRange.TruncateAbove(inner.Row2),
                                newDataFunc));
                        }
                    }
                    else
                    {
                        // horizontal intersection
                        if (inner.Row2 == outerRange.Row2)
                        {
                            // verticalIntersectionDestLowOnly
                            destList.Add(new MatrixRangeWithData<T>(outerRange.TruncateBelow(inner.Row1),
                                newDataFunc));
                            // Band above, then inner's rows to the right of it;
                            // TruncateAbove(inner.Row1 - 1) starts at inner.Row1 so the two pieces
                            // do not overlap.
                            destList.Add(new MatrixRangeWithData<T>(
                                outerRange.TruncateAbove(inner.Row1 - 1).TruncateLeft(inner.Column2),
                                newDataFunc));
                        }
                        else
                        {
                            // Inner touches only the left edge: band above, strip to the right on
                            // inner's rows, band below.
                            destList.Add(new MatrixRangeWithData<T>(outerRange.TruncateBelow(inner.Row1),
                                newDataFunc));
                            destList.Add(new MatrixRangeWithData<T>(
                                outerRange.TruncateAbove(inner.Row1 - 1).TruncateBelow(inner.Row2 + 1)
                                    .TruncateLeft(inner.Column2),
                                newDataFunc));//top right
                            destList.Add(new MatrixRangeWithData<T>(outerRange.TruncateAbove(inner.Row2),
                                newDataFunc));
                        }
                    }
                }
            }
            else
            {
                if (inner.Row1 == outerRange.Row1)
                {
                    if (inner.Column2 == outerRange.Column2)
                    {
                        if (inner.Row2 == outerRange.Row2)
                        {
                            // destTall
                            destList.Add(new MatrixRangeWithData<T>(outerRange.TruncateRight(inner.Column1),
                                newDataFunc));
                        }
                        else
                        {
                            // horizontalIntersectionDestLowOnly
                            destList.Add(new MatrixRangeWithData<T>(outerRange.TruncateRight(inner.Column1)
                                .TruncateBelow(inner.Row2 + 1), newDataFunc)); //bottom right
                            destList.Add(new MatrixRangeWithData<T>(outerRange.TruncateAbove(inner.Row2),
                                newDataFunc));
                        }
                    }
                    else
                    {
                        // rowColumnIntersection
                        if (inner.Row2 == outerRange.Row2)
                        {
                            // horizontalIntersectionDestHiOnly
                            destList.Add(new MatrixRangeWithData<T>(outerRange.TruncateRight(inner.Column1),
                                newDataFunc));
                            // Inner spans top to bottom between the sides, leaving one strip left
                            // and one strip right.
                            destList.Add(new MatrixRangeWithData<T>(outerRange.TruncateLeft(inner.Column2),
                                newDataFunc));
                        }
                        else
                        {
                            // Inner touches only the top: strips left and right of it down to
                            // inner.Row2, then the full-width band below.
                            destList.Add(new MatrixRangeWithData<T>(outerRange.TruncateRight(inner.Column1)
                                .TruncateBelow(inner.Row2 + 1), newDataFunc)); //bottom right
                            destList.Add(new MatrixRangeWithData<T>(outerRange.TruncateLeft(inner.Column2)
                                .TruncateBelow(inner.Row2 + 1), newDataFunc)); //middle bottom
                            destList.Add(new MatrixRangeWithData<T>(outerRange.TruncateAbove(inner.Row2),
                                newDataFunc));
                        }
                    }
                }
                else
                {
                    // horizontalIntersectionDestTall
                    if (inner.Column2 == outerRange.Column2)
                    {
                        if (inner.Row2 == outerRange.Row2)
                        {
                            // rowColumnIntersection
                            destList.Add(new MatrixRangeWithData<T>(outerRange.TruncateBelow(inner.Row1),
                                newDataFunc));
                            destList.Add(new MatrixRangeWithData<T>(
                                outerRange.TruncateAbove(inner.Row1 - 1).TruncateRight(inner.Column1),
                                newDataFunc));
                        }
                        else
                        {
                            destList.Add(new MatrixRangeWithData<T>(outerRange.TruncateBelow(inner.Row1),
                                newDataFunc));
                            destList.Add(new MatrixRangeWithData<T>(
                                outerRange.TruncateAbove(inner.Row1 - 1).TruncateBelow(inner.Row2 + 1)
                                    .TruncateRight(inner.Column1),
                                newDataFunc));//bottom right
                            destList.Add(new MatrixRangeWithData<T>(outerRange.TruncateAbove(inner.Row2),
                                newDataFunc));
                        }
                    }
                    else if (inner.Row2 == outerRange.Row2)
                    {
                        destList.Add(new MatrixRangeWithData<T>(outerRange.TruncateBelow(inner.Row1),
                            newDataFunc));
                        destList.Add(new MatrixRangeWithData<T>(
                            outerRange.TruncateRight(inner.Column1).TruncateAbove(inner.Row1 - 1),
                            newDataFunc));
                        destList.Add(new MatrixRangeWithData<T>(
                            outerRange.TruncateLeft(inner.Column2).TruncateAbove(inner.Row1 - 1),
                            newDataFunc));
                    }
                    else
                    {
                        // over
                        var over = outerRange.TruncateAbove(inner.Row1 - 1);
                        // Example: outer rows 1-5, columns 1-5 and inner rows 2-3, columns 2-3
                        // give row 1 in full, rows 2-3 column 1, rows 2-3 columns 4-5 and rows 4-5
                        // in full, 5 + 2 + 4 + 10 = 21 cells, outer's 25 minus inner's 4.
                        var underOver = over.TruncateBelow(inner.Row2 + 1);// covers the middle bit on the left and right sides
                        destList.Add(new MatrixRangeWithData<T>(outerRange.TruncateBelow(inner.Row1),
                            newDataFunc));
                        destList.Add(new MatrixRangeWithData<T>(underOver.TruncateRight(inner.Column1),
                            newDataFunc));
                        destList.Add(new MatrixRangeWithData<T>(underOver.TruncateLeft(inner.Column2),
                            newDataFunc));
                        destList.Add(new MatrixRangeWithData<T>(outerRange.TruncateAbove(inner.Row2),
                            newDataFunc));
                    }
                }
            }
        }
    }
}
