/*
 * Reference to a single matrix cell, held as a portable uniform id plus row and column absolute
 * flags. The position is not stored separately; it is read back from the id's segment. Equality
 * and hashing use the two flags and the id.
 */
using System;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms.Active.Standard
{
    internal class MatrixCellReference : IMatrixCellReference
    {
        /// <summary>
        /// Builds from an existing cell id, converted to portable form.
        /// </summary>
        public MatrixCellReference(IUniformId cellUniformId, bool rowAbs, bool colAbs)
        {
            _rowAbs = rowAbs;
            _colAbs = colAbs;
            _uniformId = cellUniformId.CreatePortableId();
        }

        /// <summary>
        /// Builds the cell id from the owner's id plus a MatrixCell segment holding the position.
        /// </summary>
        public MatrixCellReference(IUniformId ownerUniformId, MatrixPos location, bool rowAbs, bool colAbs)
        {
            _rowAbs = rowAbs;
            _colAbs = colAbs;
            _uniformId = ownerUniformId.CreatePortableId(FormsetUniformIdAxis.MatrixCell, location);
        }

        #region IMatrixCellReference Members


        public ReferenceType ReferenceType
        {
            get { return ReferenceType.MatrixCell; }
        }
        
        public IUniformId ReferenceUniformId
        {
            get { return _uniformId; }
        }

        public MatrixPos Position
        {
            // Read from the id's own segment, so the first constructor needs an id whose segment
            // carries a MatrixPos.
            get { return _uniformId.Segment.GetValue<MatrixPos>(); }
        }

        public bool RowIsAbsolute
        {
            get { return _rowAbs; }
        }

        public bool ColumnIsAbsolute
        {
            get { return _colAbs; }
        }

        #endregion

        public override string ToString()
        {
            return "MatrixCellRef: Sheet = " + _uniformId.GetSheetName() + " Pos = " + Position.ToString(RowIsAbsolute, ColumnIsAbsolute);
        }

        #region Equality Overrides

        public Boolean Equals(IMatrixCellReference other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            if (!other.ReferenceType.Equals(ReferenceType)) return false;
            // The reference type and flags are checked before the ids. Ids go through the static
            // object.Equals, so distinct but equal id instances match.
            return Equals(other.ColumnIsAbsolute, _colAbs) && Equals(other.RowIsAbsolute, _rowAbs) && Equals(other.ReferenceUniformId, _uniformId);
        }

        public override Boolean Equals(Object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (!(obj is IMatrixCellReference)) return false;
            return Equals((IMatrixCellReference)obj);
        }

        public override Int32 GetHashCode()
        {
            // Example: a true column flag (hash 1) and a false row flag (hash 0) give 1, then
            // 1*397 ^ 0 = 397, then 397*397 ^ idHash = 157609 ^ idHash. A null id contributes 0.
            unchecked
            {
                int result = _colAbs.GetHashCode();
                result = (result * 397) ^ _rowAbs.GetHashCode();
                result = (result * 397) ^ (_uniformId != null ? _uniformId.GetHashCode() : 0);
                return result;
            }
        }
        #endregion

        private readonly bool _colAbs;
        private readonly bool _rowAbs;
        private readonly IUniformId _uniformId;

    }
}
