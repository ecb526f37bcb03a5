/*
 * Object owned by a sheet and bound to the reference for its matrix range. The binding is
 * permanent, because any change of reference throws InvalidOperationException.
 */
using System;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Structure.Common;

namespace Sollavo.Runtime.Structure.Forms.Active.Standard
{
    public class MatrixRangeOwned : OwnedReferencedObject<MatrixRangeRef, MatrixRangeOwned, MatrixRange, Sheet>
    {
        public MatrixRangeOwned(Sheet owner, MatrixRangeRef reference) : base(owner, reference)
        {
        }

        protected override void OnReferenceChanged(MatrixRangeRef priorReference)
        {
            // we can never change our reference
            throw new InvalidOperationException();
        }
    }
}
