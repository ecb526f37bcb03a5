/*
 * Immutable range reference made of a sheet uniform id, a matrix range and absolute flags for each
 * corner's row and column. All are fixed at construction and exposed read-only. Equality compares
 * against any IMatrixRangeReference through its interface members, and the hash mixes the same
 * fields. Two instances with equal fields therefore count as the same reference.
 */
using System;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms.Active.Standard
{
    internal class InternalMatrixRangeReference : IMatrixRangeReference
    {
        public InternalMatrixRangeReference(IUniformId sheetUniformId, MatrixRange range, bool row1Abs, bool col1Abs, bool row2Abs, bool col2Abs)
        {
            _sheetUniformId = sheetUniformId;
            _range = range;
            _row1Abs = row1Abs;
            _col1Abs = col1Abs;
            _row2Abs = row2Abs;
            _col2Abs = col2Abs;
        }

        #region IMatrixRangeReference Members

        public ReferenceType ReferenceType
        {
            get { return ReferenceType.MatrixRange; }
        }
        
        public IUniformId ReferenceUniformId
        {
            get { return _sheetUniformId; }
        }

        public MatrixRange Range
        {
            get { return _range; }
        }

        public bool Row1IsAbsolute
        {
            get { return _row1Abs; }
        }

        public bool Column1IsAbsolute
        {
            get { return _col1Abs; }
        }

        public bool Row2IsAbsolute
        {
            get { return _row2Abs; }
        }

        public bool Column2IsAbsolute
        {
            get { return _col2Abs; }
        }

        #endregion


        /// <summary>
        /// The reference type is compared first, then the sheet id, range and four flags. Sheet ids
        /// go through the static object.Equals, so two null ids compare equal.
        /// </summary>
        public bool Equals(IMatrixRangeReference other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            return Equals(other.ReferenceType, ReferenceType) &&
                   Equals(other.ReferenceUniformId, _sheetUniformId) &&
                   other.Range.Equals(_range) &&
                   other.Row1IsAbsolute.Equals(_row1Abs) &&
                   other.Column1IsAbsolute.Equals(_col1Abs) &&
                   other.Row2IsAbsolute.Equals(_row2Abs) &&
                   other.Column2IsAbsolute.Equals(_col2Abs);
        }

        #region Overrides of Object

        public override bool Equals(Object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Any object implementing IMatrixRangeReference may compare equal, not only this
            // class.
            if (!(obj is IMatrixRangeReference)) return false;
            return Equals((IMatrixRangeReference)obj);
        }

        public override int GetHashCode()
        {
            // Each field is folded in by multiplying the running value by 397 and XOR-ing in the
            // next hash; unchecked makes overflow wrap. A null sheet id counts as 0. Example: a
            // sheet hash of 0 and a range hash of 5 give 0*397 ^ 5 = 5, and a true first-row flag
            // (hash 1) then gives 5*397 ^ 1 = 1984.
            unchecked
            {
                int result = (_sheetUniformId != null ? _sheetUniformId.GetHashCode() : 0);
                result = (result*397) ^ _range.GetHashCode();
                result = (result*397) ^ _row1Abs.GetHashCode();
                result = (result*397) ^ _col1Abs.GetHashCode();
                result = (result*397) ^ _row2Abs.GetHashCode();
                result = (result*397) ^ _col2Abs.GetHashCode();
                return result;
            }
        }

        #endregion

        public override string ToString()
        {
            // The sheet is shown by name, and the range in notation that reflects its four
            // absolute flags.
            return "RangeReference: Sheet = " + _sheetUniformId.GetSheetName() + " Range = " + Range.ToString(Row1IsAbsolute, Column1IsAbsolute, Row2IsAbsolute, Column2IsAbsolute);
        }

        private readonly bool _col1Abs;
        private readonly bool _col2Abs;
        private readonly MatrixRange _range;
        private readonly bool _row1Abs;
        private readonly bool _row2Abs;
        private readonly IUniformId _sheetUniformId;
    }
}
