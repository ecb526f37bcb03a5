/*
 * Factory for the four ReferenceType kinds: a matrix cell, a sheet range with an absolute flag for
 * each bound, and an indirect or simple reference to a structural element. Each method takes a
 * context uniform id as its first argument.
 */
using Sollavo.Core.Matrix;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Reference
{
    public interface IReferenceCreator
    {
        IMatrixCellReference CreateMatrixCellReference( IUniformId context, IUniformId cell, bool rowAbs, bool colAbs );
        IMatrixRangeReference CreateRangeReference( IUniformId context, IUniformId sheet, MatrixRange range,
            bool row1Abs, bool col1Abs, bool row2Abs, bool col2Abs  );
        IReference CreateIndirectReference( IUniformId context, IUniformId structuralElement );
        IReference CreateSimpleReference( IUniformId context, IUniformId structuralElement );
    }
}
