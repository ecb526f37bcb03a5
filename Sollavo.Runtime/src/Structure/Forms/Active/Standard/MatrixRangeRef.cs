/*
 * Reference keyed by a matrix range under a sheet reference and placed on the MatrixRange uniform
 * id axis; its owned object is a MatrixRangeOwned.
 */
using Sollavo.Runtime.Structure.Common;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;
using Sollavo.Core.Matrix;

namespace Sollavo.Runtime.Structure.Forms.Active.Standard
{
    public class MatrixRangeRef : OwnedObjectReference<MatrixRangeOwned, MatrixRangeRef, MatrixRange, SheetRef>
    {
        public MatrixRangeRef(SheetRef owner, MatrixRange id) : base(owner, id)
        {
        }

        protected override UniformIdAxis GetUniformIdAxis()
        {
            return FormsetUniformIdAxis.MatrixRange;
        }
    }
}
