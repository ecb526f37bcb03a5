/*
 * Represents a rectangular block of matrix cells by two corner positions. Every size, iteration
 * and containment calculation treats Cell1 as the upper-left corner and Cell2 as the lower-right
 * corner, and no constructor reorders them. The type offers row-major enumeration, row and column
 * sub-ranges, set tests such as containment and intersection, ordering and equality. Moves and
 * truncations each build a new range. Parsing goes through MatrixReferenceParser, and MatrixPos
 * supplies the per-corner offsets and mappings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Sollavo.Core.Matrix
{
    /// <summary>
    /// Serialized as the two readonly corner fields, in Order 1 then 2; because they are readonly,
    /// every operation below returns a new range rather than changing this one.
    /// </summary>
    [DataContract]
    public struct MatrixRange : IHasRowsAndColumns, IComparable<MatrixRange>, IComparable, IEquatable<MatrixRange>
    {
        // members

        [DataMember(Order = 1)]
        public readonly MatrixPos Cell1;
        [DataMember(Order = 2)]
        public readonly MatrixPos Cell2;

        // constructors

        public MatrixRange(int row, int column)
        {
            // Both corners are the same position, so NumRows and NumCols are each 1.
            Cell1 = new MatrixPos(row, column);
            Cell2 = new MatrixPos(row, column);
        }
        public MatrixRange(int row1, int column1, int row2, int column2)
        {
            // Corners are stored as given; if row2 is less than row1, NumRows is zero or negative
            // and the row loops below yield nothing.
            Cell1 = new MatrixPos(row1, column1);
            Cell2 = new MatrixPos(row2, column2);
        }
        public MatrixRange(MatrixPos cell1, MatrixPos cell2)
        {
			Cell1 = cell1;
			Cell2 = cell2;
        }
        public MatrixRange(MatrixPos cell)
        {
            Cell1 = cell;
            Cell2 = cell;
        }

        // properties

        public int Row1 => Cell1.Row;
        public int Row2 => Cell2.Row;
        public int Column1 => Cell1.Column;
        public int Column2 => Cell2.Column;
        /// <summary>
        /// A range is Invalid when either corner reports Invalid, as MatrixPos decides.
        /// </summary>
        public bool Invalid => Cell1.Invalid || Cell2.Invalid;

        /// <summary>
        /// Corners (0,0) and (-1,-1) give NumRows = -1 - 0 + 1 = 0, so every enumeration over this
        /// range is empty.
        /// </summary>
        public static MatrixRange InvalidRange => new MatrixRange(0, 0, -1, -1);
        /// <summary>
        /// Starts at (1,1), which matches PositionIterator(numRows, numCols), so rows and columns
        /// count from 1.
        /// </summary>
        public static MatrixRange Max => new MatrixRange(1, 1, MatrixPos.MaxRow, MatrixPos.MaxCol);

        public IEnumerable<MatrixPos> Cells
        {
            get
            {
                // Row-major order: for (1,1)-(2,2) this yields (1,1), (1,2), (2,1), (2,2), the
                // same order that CellAt indexes and IncrementCellPos steps through.
                for (int row = Row1; row <= Row2; row++)
                {
                    for (int col = Column1; col <= Column2; col++)
                    {
                        yield return new MatrixPos(row, col);
                    }
                }
            }
        }

        public IEnumerable<MatrixPos> LeftColCells
        {
            get
            {
                for (int row = Row1; row <= Row2; row++)
                {
                    yield return new MatrixPos(row, Column1);
                }
            }
        }
        public IEnumerable<MatrixPos> RightColCells
        {
            get
            {
                for (int row = Row1; row <= Row2; row++)
                {
                    yield return new MatrixPos(row, Column2);
                }
            }
        }
        public IEnumerable<MatrixPos> TopRowCells
        {
            get
            {
                for (int col = Column1; col <= Column2; col++)
                {
                    yield return new MatrixPos(Row1, col);
                }
            }
        }
        public IEnumerable<MatrixPos> BottomRowCells
        {
            get
            {
                for (int col = Column1; col <= Column2; col++)
                {
                    yield return new MatrixPos(Row2, col);
                }
            }
        }
        public int NumberOfCells => NumRows*NumCols;

        public IEnumerable<int> RowIndices
        {
            get
            {
                for (int row = Row1; row <= Row2; row++)
                {
                    yield return row;
                }
            }
        }
        public IEnumerable<int> ColumnIndices
        {
            get
            {
                for (int column = Column1; column <= Column2; column++)
                {
                    yield return column;
                }
            }
        }

        /// <summary>
        /// Each yielded range is a single row that spans the full column width of this range.
        /// </summary>
        public IEnumerable<MatrixRange> RowRanges
        {
            get
            {
                for (int row = Row1; row <= Row2; row++)
                {
                    yield return new MatrixRange(row, Column1, row, Column2);
                }
            }
        }
        public IEnumerable<MatrixRange> ColumnRanges
        {
            get
            {
                for (int column = Column1; column <= Column2; column++)
                {
                    yield return new MatrixRange(Row1, column, Row2, column);
                }
            }
        }

        public MatrixPos UpperLeftCell => Cell1;
        public MatrixPos LowerRightCell => Cell2;
        public MatrixPos LowerLeftCell => new MatrixPos(Row2, Column1);
        public MatrixPos UpperRightCell => new MatrixPos(Row1, Column2);

        /// <summary>
        /// Compares the two corners with MatrixPos equality.
        /// </summary>
        public bool IsSingleCell => Cell1 == Cell2;

        // interface implementations

		int IComparable.CompareTo(object obj)
        {
            // Any other type, including null, throws instead of returning a sign.
            if (obj is MatrixRange)
            {
                return CompareTo((MatrixRange)obj);
            }
            throw new InvalidOperationException("Cannot compare MatrixRange to this type");
        }
        public int CompareTo(MatrixRange other)
        {
            // Lexicographic order on Cell1 row, Cell1 column, Cell2 row, then Cell2 column; for
            // example (1,5)-(9,9) sorts before (2,1)-(2,1) because its upper-left row 1 is less
            // than 2.
            if (Cell1.Row < other.Cell1.Row)
                return -1;
            if (Cell1.Row > other.Cell1.Row)
                return 1;
            if (Cell1.Column < other.Cell1.Column)
                return -1;
            if (Cell1.Column > other.Cell1.Column)
                return 1;
            if (Cell2.Row < other.Cell2.Row)
                return -1;
            if (Cell2.Row > other.Cell2.Row)
                return 1;
            if (Cell2.Column < other.Cell2.Column)
                return -1;
            if (Cell2.Column > other.Cell2.Column)
                return 1;
            return 0;
        }
        public bool Equals(MatrixRange other)
        {
            return Cell2.Row == other.Cell2.Row && Cell2.Column == other.Cell2.Column && Cell1.Row == other.Cell1.Row && Cell1.Column == other.Cell1.Column;
        }

        //---------
        // methods
        //---------

        public int NumRows => Cell2.Row - Cell1.Row + 1;
        public int NumCols => Cell2.Column - Cell1.Column + 1;

        public static MatrixRange Parse(string from)
        {
            MatrixRange result;
            // Parse throws ArgumentException when the parser reports failure, while TryParse below
            // returns that same flag.
            if (!MatrixReferenceParser.StringToRef(from, out result, true))
                throw new ArgumentException("Unable to parse MatrixRange");
            return result;
        }

        public static MatrixRange Create(MatrixPos upperLeft, MatrixPos bottomRight)
        {
            return new MatrixRange(upperLeft, bottomRight);
        }

        public static MatrixRange Create(MatrixPos upperLeft, int width, int height)
        {
            // Width counts columns and height counts rows, while Offset takes rows first; for
            // example, upper-left (3,2) with width 4 and height 2 gives (3,2)-(4,5).
            return new MatrixRange(upperLeft, upperLeft.Offset(height-1, width-1));
        }

        public static MatrixRange Create(string upperLeft, int width, int height)
        {
            return Create(MatrixPos.Parse(upperLeft), width, height);
        }

        public static bool TryParse(string from, out MatrixRange range)
        {
            return MatrixReferenceParser.StringToRef(from, out range, true);
        }

        // Equality and comparison 

        public static bool operator ==(MatrixRange a, MatrixRange b)
        {
            return a.Cell2 == b.Cell2 && a.Cell1 == b.Cell1;
        }

        public static bool operator !=(MatrixRange a, MatrixRange b)
        {
            return a.Cell2 != b.Cell2 || a.Cell1 != b.Cell1;
        }

        public static bool operator <(MatrixRange a, MatrixRange b)
        {
            return a.CompareTo(b) < 0;
        }

        public static bool operator >(MatrixRange a, MatrixRange b)
        {
            return a.CompareTo(b) > 0;
        }

        public override bool Equals(object obj)
        {
            return obj is MatrixRange && this == (MatrixRange)obj;
        }

        public override int GetHashCode()
        {
            // Equal ranges have equal corners and therefore equal hashes; the multiplier makes
            // swapped corners hash differently.
            return this.Cell1.GetHashCode() * 397 ^ this.Cell2.GetHashCode();
        }

        // simple queried properties

        public bool Contains(MatrixPos pos)
        {
            // All four bounds are inclusive, so edge cells count as contained.
            return Row1 <= pos.Row && Row2 >= pos.Row && Column1 <= pos.Column && Column2 >= pos.Column;
        }

        public bool Contains(MatrixRange other)
        {
            return Row1 <= other.Row1 && Row2 >= other.Row2 && Column1 <= other.Column1 && Column2 >= other.Column2;
        }
        public MatrixRange Intersection(MatrixRange other)
        {
            // The overlap takes the larger left and top and the smaller right and bottom; for
            // example, (1,1)-(4,4) and (3,2)-(6,3) give (3,2)-(4,3). Disjoint inputs return
            // InvalidRange.
            int left = (Column1 > other.Column1) ? Column1 : other.Column1;
            int right = (Column2 < other.Column2) ? Column2 : other.Column2;
            int top = (Row1 > other.Row1) ? Row1 : other.Row1;
            int bottom = (Row2 < other.Row2) ? Row2 : other.Row2;

            if (left <= right && top <= bottom)
                return new MatrixRange(top, left, bottom, right);
            return MatrixRange.InvalidRange;
        }
        public bool Intersects(MatrixRange other)
        {
            // Uses the same bounds as Intersection but checks rows first and returns early,
            // without building a range.
            int top = (Row1 > other.Row1) ? Row1 : other.Row1;
            int bottom = (Row2 < other.Row2) ? Row2 : other.Row2;

            if (top > bottom)
                return false;

            int left = (Column1 > other.Column1) ? Column1 : other.Column1;
            int right = (Column2 < other.Column2) ? Column2 : other.Column2;

            return left <= right;
        }

        public bool PartiallyContains(MatrixRange other)
        {
            // True when the ranges overlap but the overlap is not all of other; with this range at
            // (1,1)-(3,3), other (2,2)-(5,5) gives true, while other (2,2)-(3,3), which lies fully
            // inside, gives false.
            int left = (Column1 > other.Column1) ? Column1 : other.Column1;
            int right = (Column2 < other.Column2) ? Column2 : other.Column2;
            int top = (Row1 > other.Row1) ? Row1 : other.Row1;
            int bottom = (Row2 < other.Row2) ? Row2 : other.Row2;
            return left <= right && top <= bottom && !(top == other.Row1 && bottom == other.Row2 && left == other.Column1 && right == other.Column2);
        }

        // general properties and methods

        public override string ToString()
        {
            // Joins the two corner strings with a colon; the overload below passes per-coordinate
            // absolute flags to MatrixPos.
            return Cell1.ToString() + ":" + Cell2.ToString();
        }

        public string ToString(bool row1Abs, bool col1Abs, bool row2Abs, bool col2Abs)
        {
            return Cell1.ToString(row1Abs, col1Abs) + ":" + Cell2.ToString(row2Abs, col2Abs);
        }

        // operations on MatrixRange
        // result in the same size, just moved
        public MatrixRange Offset(int rowOffset, int colOffset)
        {
            // Both corners shift by the same amounts, so NumRows and NumCols are kept.
            return new MatrixRange(Cell1.Offset(rowOffset, colOffset), Cell2.Offset(rowOffset, colOffset));
        }

        public MatrixRange TranslateUpperLeftTo(MatrixPos newUpperLeftPosition)
        {
            // Cell2 moves by the difference between the new and old upper-left; for example,
            // (2,2)-(4,5) moved to (10,1) has delta (8,-1) and becomes (10,1)-(12,4).
            return new MatrixRange(newUpperLeftPosition, Cell2.Offset(newUpperLeftPosition.Row-Cell1.Row, newUpperLeftPosition.Column-Cell1.Column));
        }

        public MatrixRange MapRelativeTo(MatrixPos newOrigin)
        {
            // Maps each corner separately through MatrixPos; the range overloads below use only
            // the upper-left corner of their argument.
            return new MatrixRange(Cell1.MapRelativeTo(newOrigin), Cell2.MapRelativeTo(newOrigin));
        }

        public MatrixRange MapOriginTo(MatrixPos positionForA1)
        {
            return new MatrixRange(Cell1.MapOriginTo(positionForA1), Cell2.MapOriginTo(positionForA1));
        }

        public MatrixRange MapRelativeTo(MatrixRange newOrigin)
        {
            return MapRelativeTo(newOrigin.Cell1);
        }

        public MatrixRange MapOriginTo(MatrixRange positionForA1)
        {
            return MapOriginTo(positionForA1.Cell1);
        }

        public MatrixPos CellAt(int index)
        {
            // Index 0 is the upper-left cell, counted in row-major order; for example, in
            // (2,3)-(4,5), where NumCols is 3, index 4 gives row 4/3+2 = 3 and column 4%3+3 = 4,
            // so the cell is (3,4).
            return new MatrixPos(index / NumCols + Row1, index % NumCols + Column1);
        }

        public static IEnumerable<MatrixPos> PositionIterator(int row1, int col1, int row2, int col2)
        {
            MatrixRange range = new MatrixRange(row1, col1, row2, col2);
            return range.Cells;
        }

        public static IEnumerable<MatrixPos> PositionIterator(int numRows, int numCols)
        {
            MatrixRange range = new MatrixRange(1, 1, numRows, numCols);
            return range.Cells;
        }

        public static IEnumerable<Tuple<MatrixPos, MatrixPos>> PairwiseIterator(MatrixRange range1, MatrixRange range2)
        {
            // Because this is an iterator method, the size check and its exception run on the
            // first MoveNext, not when the method is called.
            if (!HasRowsAndColumnsExtensions.IsSameSize(range1, range2))
            {
                throw new ArgumentException("PairwiseIterator requires both ranges to be the same size");
            }
            using (var iter1 = range1.Cells.GetEnumerator())
            using (var iter2 = range2.Cells.GetEnumerator())
            {
                // Both enumerators advance in lockstep; equal sizes make them finish together, and
                // short-circuiting stops iter2 from advancing once iter1 ends.
                while (iter1.MoveNext() && iter2.MoveNext())
                {
                    yield return Tuple.Create(iter1.Current, iter2.Current);
                }
            }
        }
        //------------------------------
        // Inclusion and Intersection
        //------------------------------

        public void ThrowIfOutOfRange(MatrixPos pos)
        {
            // Uses the inclusive bounds of Contains(MatrixPos).
            if (!Contains(pos)) throw new MatrixPosOutOfRangeException("MatrixPos is not contained withing Range");
        }

        public void ThrowIfNotContained(MatrixRange range)
        {
            if (!Contains(range)) throw new MatrixPosOutOfRangeException("MatrixPos is not contained withing Range");
        }

        public bool IncrementCellPos(ref MatrixPos pos)
        {
            // Steps one cell in row-major order; at or past the right column it wraps to Column1
            // of the next row. In (1,1)-(2,3), (1,3) becomes (2,1) and returns true, while (2,3)
            // becomes (3,1) and returns false. pos is updated even when the result is false, and
            // otherwise it simply takes pos.ToRight.
            if (pos.Column >= Column2)
            {
                pos = new MatrixPos(pos.Row + 1, Column1);
                return (pos.Row <= Row2);
            }
            pos = pos.ToRight;
            return true;
        }

        // work with rows and columns

        public MatrixRange ColumnAt(int relativeColumnNumber)
        {
            // Relative numbers start at 1, so ColumnAt(1) is Column1; with Column1 = 3,
            // ColumnAt(2) is column 4. No bounds check is made.
            int actualcolumn = Column1 + relativeColumnNumber - 1;
            return new MatrixRange(Row1, actualcolumn, Row2, actualcolumn);
        }

        public MatrixRange RowAt(int relativeRowNumber)
        {
            // Counts from 1 in the same way, so RowAt(1) is Row1.
            int actualrow = Row1 + relativeRowNumber - 1;
            return new MatrixRange(actualrow, Column1, actualrow, Column2);
        }

        public IEnumerable<MatrixPos> PositionsBetween(MatrixPos firstPos, MatrixPos secondPos)
        {
            // Both ends are excluded: firstPos is incremented before the first yield, and the walk
            // stops at the end of the range or once it is no longer less than secondPos by
            // MatrixPos ordering.
            while(IncrementCellPos(ref firstPos) && firstPos<secondPos)
            {
                yield return firstPos;
            }
        }

        public IEnumerable<MatrixPos> PositionsBefore(MatrixPos pos)
        {
            // Walks from the upper-left corner up to, but not including, pos; it throws if the
            // walk leaves the range before reaching pos.
            MatrixPos val=Cell1;
            while (val < pos)
            {
                yield return val;
                if (!IncrementCellPos(ref val))
                    throw new ArgumentOutOfRangeException("pos", "pos must lie within the range");
            }
        }

        public IEnumerable<MatrixPos> PositionsAfter(MatrixPos pos)
        {
            // Yields every cell after pos, excluding pos, up to the lower-right corner.
            while(IncrementCellPos(ref pos))
            {
                yield return pos;
            }
        }

        // truncate from

        public MatrixRange TruncateRight(int column)
        {
            // Keeps only the columns strictly left of column; for columns 1 to 10,
            // TruncateRight(6) gives columns 1 to 5. If column is not greater than Column1, the
            // result has no columns.
            return new MatrixRange(Row1, Column1, Row2, column - 1);
        }

        public MatrixRange TruncateLeft(int column)
        {
            // Keeps only the columns strictly right of column; the two row truncations below work
            // the same way on rows.
            return new MatrixRange(Row1, column + 1, Row2, Column2);
        }

        public MatrixRange TruncateAbove(int row)
        {
            return new MatrixRange(row + 1, Column1, Row2, Column2);
        }

        public MatrixRange TruncateBelow(int row)
        {
            return new MatrixRange(Row1, Column1, row - 1, Column2);
        }
    }
}
