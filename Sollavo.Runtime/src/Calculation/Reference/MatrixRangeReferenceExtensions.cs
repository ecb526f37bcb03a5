/*
 * Gets a range reference's sheet id from its Sheet-axis parent, falls back to its
 * CurrentSheet-axis parent, and returns null when neither exists.
 */
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Reference
{
    public static class MatrixRangeReferenceExtensions
    {
        public static IUniformId GetSheetId(this IMatrixRangeReference rangeRef)
        {
            return rangeRef.ReferenceUniformId.GetParentId(FormsetUniformIdAxis.Sheet) ?? rangeRef.ReferenceUniformId.GetParentId(FormsetUniformIdAxis.CurrentSheet);
        }
    }
}
