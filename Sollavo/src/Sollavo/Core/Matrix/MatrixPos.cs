using System;
using System.Runtime.Serialization;

namespace Sollavo.Core.Matrix
{
    /// <summary>
    /// A row + column pair used to identify a single cell 
    /// </summary>
    [DataContract]
    [SollavoImmutable]
    public struct MatrixPos : IComparable<MatrixPos>, IEquatable<MatrixPos>, IComparable
    {
        /// <summary>
        /// The maximum supported formula row
        /// </summary>
        public const int MaxRow = 65536;

        /// <summary>
        /// The maximum supported formula column
        /// </summary>
        public const int MaxCol = 65536;

        /// <summary>
        /// Matches any row value
        /// </summary>
        public const int AnyRow = int.MinValue;
        /// <summary>
        /// Matches any column value
        /// </summary>
        public const int AnyCol = int.MinValue;

        /// <summary>
        /// Row 0 is below the valid minimum of 1, so InvalidCell reports Invalid.
        /// </summary>
        private static readonly MatrixPos _invalidCell = new MatrixPos(0, 0);
        /// <summary>
        /// int.MinValue in both parts makes AnyCell Invalid as well; ToValid turns it into (1,1).
        /// </summary>
        private static readonly MatrixPos _anyCell = new MatrixPos(AnyRow, AnyCol);

        /// <summary>
        /// Gets the invalid cell position (row 0 x col 0)
        /// </summary>
        public static MatrixPos InvalidCell
        {
            get { return _invalidCell; }
        }

        /// <summary>
        /// Gets a cell position intended to match any value
        /// </summary>
        public static MatrixPos AnyCell
        {
            get { return _anyCell; }
        }

        /// <summary>
        /// The row of the cell
        /// </summary>
        [DataMember(Order = 1, Name = "Row")]
        public readonly int Row;

        /// <summary>
        /// The column of the cell
        /// </summary>
        [DataMember(Order = 2, Name = "Col")]
        public readonly int Column;

        /// <summary>
        /// Gets a a <see cref="MatrixPos"/> for the given row and column
        /// </summary>
        /// <param name="row"></param>
        /// <param name="column"></param>
        public MatrixPos(int row, int column)
        {
            Row = row;
            Column = column;
        }

        /// <summary>
        /// Explicitly parses a MatrixPos from an A1-style reference
        /// </summary>
        /// <param name="refString">An A1-style reference @ row + column</param>
        /// <returns></returns>
        public static explicit operator MatrixPos(string refString)
        {
            return Parse(refString);
        }

        public override string ToString()
        {
            // Positions with a row or column below 1 have no A1 form, so they print as raw
            // numbers, e.g. InvalidPos(0,3).
            if (Row < 1 || Column < 1)
                return "InvalidPos({0},{1})".FormatWith(Row, Column);
            return MatrixReferenceParser.A1Reference(true, Row, true, Column);
        }

        public string ToString(bool rowAbs, bool colAbs)
        {
            // Unlike ToString(), this does not check validity before formatting.
            return MatrixReferenceParser.A1Reference(rowAbs, Row, colAbs, Column);
        }

        /// <summary>
        /// Gets the a MatrixPos that represents the cell directly to the to the left of this one
        /// </summary>
        public MatrixPos ToLeft
        {
            // The neighbour properties do not clamp; ToLeft of column 1 gives column 0, which is
            // Invalid.
            get { return new MatrixPos(Row, Column - 1); }
        }

        /// <summary>
        /// Gets the a MatrixPos that represents the cell diagonally above and to the left of this one
        /// </summary>
        public MatrixPos AboveLeft
        {
            get { return new MatrixPos(Row - 1, Column - 1); }
        }

        /// <summary>
        /// Gets the a MatrixPos that represents the cell directly above this one
        /// </summary>
        public MatrixPos Above
        {
            get { return new MatrixPos(Row - 1, Column); }
        }

        /// <summary>
        /// Gets the a MatrixPos that represents the cell diagonally above and to the right of this one
        /// </summary>
        public MatrixPos AboveRight
        {
            get { return new MatrixPos(Row - 1, Column + 1); }
        }

        /// <summary>
        /// Gets the a MatrixPos that represents the cell directly to the to the right of this one
        /// </summary>
        public MatrixPos ToRight
        {
            get { return new MatrixPos(Row, Column + 1); }
        }

        /// <summary>
        /// Gets the a MatrixPos that represents the cell diagonally below and to the right of this one
        /// </summary>
        public MatrixPos BelowRight
        {
            get { return new MatrixPos(Row + 1, Column + 1); }
        }

        /// <summary>
        /// Gets the a MatrixPos that represents the cell directly below this one
        /// </summary>
        public MatrixPos Below
        {
            get { return new MatrixPos(Row + 1, Column); }
        }

        /// <summary>
        /// Gets the a MatrixPos that represents the cell diagonally below and to the left of this one
        /// </summary>
        public MatrixPos BelowLeft
        {
            get { return new MatrixPos(Row + 1, Column - 1); }
        }

        private static int ValidOrOne(int i)
        {
            // Clamps anything below 1, including int.MinValue, to 1.
            return i < 1 ? 1 : i;
        }

        /// <summary>
        /// Gets a valid MatrixPos derived from this one (changing negative rows and columns, as well as <see cref="AnyRow"/> and <see cref="AnyCol"/>, to 1)
        /// </summary>
        public MatrixPos ToValid
        {
            get
            {
                // Only invalid positions are rebuilt, and each part is clamped on its own, e.g.
                // (0,7) becomes (1,7) and (5,-2) becomes (5,1).
                if (Invalid)
                    return new MatrixPos(ValidOrOne(Row), ValidOrOne(Column));
                return this;
            }
        }

        /// <summary>
        /// Gets whether this position is in the given range
        /// </summary>
        /// <param name="range">The range to check</param>
        /// <returns>True if this position is inside the given range, inclusive of boundaries</returns>
        public bool IsInRange(MatrixRange range)
        {
            // Bounds are inclusive. A range whose Row1 exceeds Row2, or whose Column1 exceeds
            // Column2, contains no position here.
            return Row >= range.Row1 && Row <= range.Row2 && Column >= range.Column1 && Column <= range.Column2;
        }

        /// <summary>
        /// Gets a range that begins at this position and extends for the specified number of rows and columns
        /// </summary>
        /// <param name="numRows"></param>
        /// <param name="numCols"></param>
        /// <returns></returns>
        public MatrixRange AsRange(int numRows, int numCols)
        {
            // The counts include the start cell, e.g. (2,3).AsRange(2,4) spans (2,3) to (3,6).
            return new MatrixRange(this, Offset(numRows - 1, numCols - 1));
        }

        public MatrixRange AsRange()
        {
            return new MatrixRange(this, this);
        }

        /// <summary>
        /// Returns true if this position is invalid (i.e., if either its <see cref="Row"/> or its <see cref="Column"/> are less than one).
        /// </summary>
        public bool Invalid
        {
            get { return Row < 1 || Column < 1; }
        }

        /// <summary>
        /// Gets a new <see cref="MatrixPos"/> that is offset from this one per the upplied integers
        /// </summary>
        /// <param name="rowOffset">The number of rows offset from this positions. may be negative</param>
        /// <param name="colOffset">The number of columns offset from this positions. may be negative</param>
        /// <returns></returns>
        public MatrixPos Offset(int rowOffset, int colOffset)
        {
            // There is no bounds check; the result may be Invalid or beyond MaxRow and MaxCol.
            return new MatrixPos(Row + rowOffset, Column + colOffset);
        }

        public MatrixPos MapRelativeTo(MatrixPos newOrigin)
        {
            // Makes newOrigin act as (1,1), e.g. (5,4) relative to origin (3,2) is (3,3).
            return new MatrixPos(Row - newOrigin.Row + 1, Column - newOrigin.Column + 1);
        }

        public MatrixPos MapOriginTo(MatrixPos positionForA1)
        {
            // The inverse of MapRelativeTo: (3,3) with positionForA1 (3,2) maps back to (5,4).
            return new MatrixPos(Row + positionForA1.Row - 1, Column + positionForA1.Column - 1);
        }

        /// <summary>
        /// Row-major order: row decides first and column breaks ties. The &lt; and &gt; operators
        /// agree with this.
        /// </summary>
        public int CompareTo(MatrixPos other)
        {
            if (Row < other.Row)
                return -1;
            if (Row > other.Row)
                return 1;
            if (Column < other.Column)
                return -1;
            if (Column > other.Column)
                return 1;
            return 0;
        }

        int IComparable.CompareTo(object obj)
        {
            if (obj is MatrixPos)
                return CompareTo((MatrixPos)obj);
            // Any other type, null included, throws rather than sorting.
            throw new InvalidOperationException("Cannot compare MatrixPos to this type");
        }

        /// <summary>
        /// Returns true if the row number of <paramref name="a"/> is less than that of <paramref name="b"/>,
        /// OR the row numbers are the same and the column number is less than that of <paramref name="b"/>.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator <(MatrixPos a, MatrixPos b)
        {
            // e.g. (1,9) < (2,1) is true, and (2,1) < (2,3) is true.
            return a.Row < b.Row || (a.Column < b.Column && a.Row == b.Row);
        }

        /// <summary>
        /// Returns a MatrixPos computed by subtracting the rows and columns of <paramref name="b"/> from those of <paramref name="a"/>
        /// </summary>
        /// <param name="a">The first position</param>
        /// <param name="b">The second position</param>
        /// <returns>The difference computed between the two positions</returns>
        public static MatrixPos operator -(MatrixPos a, MatrixPos b)
        {
            return new MatrixPos(a.Row - b.Row, a.Column - b.Column);
        }

        /// <summary>
        /// Returns a MatrixPos computed by adding the rows and columns of two positions
        /// </summary>
        /// <param name="a">The first position</param>
        /// <param name="b">The second position</param>
        /// <returns>The sum computed from the two positions</returns>
        public static MatrixPos operator +(MatrixPos a, MatrixPos b)
        {
            return new MatrixPos(a.Row + b.Row, a.Column + b.Column);
        }

        /// <summary>
        /// Returns true if the row number of <paramref name="a"/> is greater than that of <paramref name="b"/>,
        /// OR the row numbers are the same and the column number is greater than that of <paramref name="b"/>.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator >(MatrixPos a, MatrixPos b)
        {
            return a.Row > b.Row || (a.Column > b.Column && a.Row == b.Row);
        }

        /// <summary>
        /// Returns true if this position has the same row and column as <paramref name="b"/>.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator ==(MatrixPos a, MatrixPos b)
        {
            return a.Row == b.Row && a.Column == b.Column;
        }

        /// <summary>
        /// Returns true if this position does not have the same row and column as <paramref name="b"/>.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator !=(MatrixPos a, MatrixPos b)
        {
            // Written as the exact negation of ==, so the two never disagree.
            return a.Column != b.Column || a.Row != b.Row;
        }

        /// <summary>
        /// Returns true if the provided object is a MatrixPos and is equal to this MatrixPos
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Only boxed MatrixPos values can be equal; any other type, null included, is not.
            return obj is MatrixPos && this == (MatrixPos)obj;
        }

        /// <summary>
        /// Gets a hash of this structure based on the row and column.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // unchecked lets Row * 397 wrap instead of throwing for large rows, e.g. (1,1) hashes
            // to 397 ^ 1 = 396.
            unchecked
            {
                return (Row * 397) ^ Column;
            }
        }

        public ulong Id
        {
            get
            {
                // Row fills the upper 32 bits and Column the lower 32, so each pair gets a
                // distinct value, e.g. (2,3) gives 8589934595. Negative parts keep their bit
                // pattern through the uint cast.
                ulong rightSide = (uint)Row;
                ulong leftSide = (uint)Column;
                return rightSide << 32 | leftSide;
            }
        }

        /// <summary>
        /// Explictly parses a MatrixPos from a string reference.
        /// </summary>
        /// <param name="from">The string to parse. Should take the form "[@]row[+col].</param>
        /// <returns></returns>
        public static MatrixPos Parse(string from)
        {
            MatrixPos pos;
            // Parse throws ArgumentException wherever TryParse would return false.
            if (!MatrixReferenceParser.StringToRef(from, out pos))
                throw new ArgumentException("Unable to parse MatrixPos");

            return pos;
        }

        /// <summary>
        /// Attempts to parse a string into a valid position, returning false when the reference is not valid.
        /// </summary>
        /// <param name="from">The string to parse. Should take the form "[@]row[+col]".</param>
        /// <param name="pos">The new MatrixPos based on the string.</param>
        /// <returns></returns>
        public static bool TryParse(string from, out MatrixPos pos)
        {
            return MatrixReferenceParser.StringToRef(from, out pos);
        }

        /// <summary>
        /// Creates a copy of this instance with the row changed to the one provided. This can be useful for fixing a reference to an original Excel layout
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public MatrixPos WithRow(int row)
        {
            return new MatrixPos(row, Column);
        }

        /// <summary>
        /// Creates a copy of this instance with the column changed to the one provided. This can be useful for fixing a reference to an original Excel layout
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        public MatrixPos WithColumn(int column)
        {
            return new MatrixPos(Row, column);
        }

        /// <summary>
        /// Uses the same comparison as ==, so IEquatable, Equals(object) and the operators agree,
        /// which dictionary keys rely on.
        /// </summary>
        public bool Equals(MatrixPos other)
        {
            return this == other;
        }

        public MatrixPos Transposed
        {
            get { return new MatrixPos(Column, Row); }
        }

        public static MatrixPos Create(int row, int col)
        {
            return new MatrixPos(row, col);
        }
    }
}
