/*
 * Identifies a view cell as a row RowColId plus a column RowColId, ordered row first and compared
 * field by field. Ids whose sections are both non-negative map to matrix positions by their
 * indexes, while CreateSpecial builds ids with section -1 that IsMatrixPos rejects. Hashing chains
 * the two RowColId hashes, so a cell id can also be folded into a larger running hash.
 */
using System;
using System.Diagnostics;

namespace Sollavo.Core.Layout
{
    [DebuggerDisplay("ViewPosId(RowPos:({RowPos}) ColPos:({ColPos}) RecordNum:{RecordNum})")]
    public struct ViewPosId : IComparable<ViewPosId>, IEquatable<ViewPosId>
    {
        public readonly RowColId ColPos;
        public readonly RowColId RowPos;

        public ViewPosId(RowColId rowPos, RowColId colPos)
        {
            ColPos = colPos;
            RowPos = rowPos;
        }

        /// <summary>
        /// Returns a ModelPos for this ViewModelPos, ignoring 
        /// the record information.
        /// </summary>
        /// <returns></returns>
        public Matrix.MatrixPos PresentationModelPosition
        {
            // Only the two Index values are used; sections and records are dropped, so ids in
            // different records can give the same MatrixPos.
            get { return Matrix.MatrixPos.Create(RowPos.Index, ColPos.Index); }
        }

        /// <summary>
        /// Returns the highest Row Or Column record number of this 
        /// viewpos.
        /// </summary>
        public int RecordNum
        {
            // For example, a row record of 3 and a column record of 1 give 3.
            get { return Math.Max(RowPos.Record, ColPos.Record); }
        }

        /// <summary>
        /// True if this viewpos maps to a matrix index position.
        /// </summary>
        public bool IsMatrixPos
        {
            get { return RowPos.Section >= 0 && ColPos.Section >= 0; }
        }

        public static ViewPosId CreateSpecial(int type, int rowRecord, int colRecord)
        {
            // Both parts get section -1 and index 0, so the result fails IsMatrixPos; for example
            // rowRecord 2 and colRecord 5 give RecordNum 5.
            return new ViewPosId(new RowColId(-1, 0, rowRecord), new RowColId(-1, 0, colRecord));
        }

        public bool InSameBlock(ViewPosId other)
        {
            return RowPos.InSameBlock(other.RowPos) && ColPos.InSameBlock(other.ColPos);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (obj.GetType() != typeof(ViewPosId)) return false;
            return Equals((ViewPosId)obj);
        }

        public override int GetHashCode()
        {
            // Starts from the column's own FNV hash and folds the row into it, so swapping row and
            // column generally changes the result.
            uint hash = (uint)ColPos.GetHashCode();
            hash = RowPos.CombineHashCode(hash);
            return unchecked((int)hash);
        }
        
        public uint CombineHashCode(uint hash)
        {
            hash = ColPos.CombineHashCode(hash);
            hash = RowPos.CombineHashCode(hash);
            return hash;
        }

        /// <summary>
        /// Row-major order: the column decides only when the rows match in section, index and
        /// record.
        /// </summary>
        public int CompareTo(ViewPosId other)
        {
            int ret = RowPos.CompareTo(other.RowPos);
            if (ret == 0)
                ret = ColPos.CompareTo(other.ColPos);
            return ret;
        }

        public bool Equals(ViewPosId other)
        {
            return other.RowPos.Equals(RowPos) && other.ColPos.Equals(ColPos);
        }
    }
}
