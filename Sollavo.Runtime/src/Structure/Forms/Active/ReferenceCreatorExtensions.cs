/*
 * Builds a matrix cell reference from a sheet id and a position. The cell's uniform id is made as
 * a MatrixCell-axis child of the sheet id and passed, with the row and column absolute flags, to
 * the creator's own overload.
 */
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;
using Sollavo.Core.Matrix;

namespace Sollavo.Runtime.Structure.Forms.Active
{
    public static class ReferenceCreatorExtensions
    {
        public static IMatrixCellReference CreateMatrixCellReference(this IReferenceCreator creator, IUniformId context, IUniformId sheet, MatrixPos position, bool rowAbs, bool colAbs)
        {
            var positionId = sheet.CreateChildId(FormsetUniformIdAxis.MatrixCell, position);
            return creator.CreateMatrixCellReference(context, positionId, rowAbs, colAbs);
        }
    }
}
