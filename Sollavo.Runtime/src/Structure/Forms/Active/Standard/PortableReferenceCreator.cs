/*
 * Builds references that carry only the target ids and absolute flags, and ignores the context id
 * passed to each method. It is a stateless singleton reached through Creator, because the
 * constructor is private.
 */
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.UniformIds;
namespace Sollavo.Runtime.Structure.Forms.Active.Standard {
    public class PortableReferenceCreator : IReferenceCreator
    {
        public static readonly IReferenceCreator Creator=new PortableReferenceCreator();

        private PortableReferenceCreator() { }

        /// <summary>
        /// Both rowAbs and colAbs are kept, but context is not used, so the reference names only
        /// the cell id.
        /// </summary>
        public IMatrixCellReference CreateMatrixCellReference(IUniformId context, IUniformId cell, bool rowAbs, bool colAbs) {
            return new MatrixCellReference(cell, rowAbs, colAbs);
        }

        /// <summary>
        /// The range reference is anchored on owner, not on context. It keeps all four absolute
        /// flags, one for the row and one for the column of each corner.
        /// </summary>
        public IMatrixRangeReference CreateRangeReference(
            IUniformId context, IUniformId owner, MatrixRange range, bool row1Abs, bool col1Abs, bool row2Abs,
            bool col2Abs) {
            return new InternalMatrixRangeReference(owner, range, row1Abs, col1Abs, row2Abs, col2Abs);
        }

        /// <summary>
        /// Indirect and simple references differ only in the ReferenceType they store, and
        /// SimpleReference converts the element id to its portable form.
        /// </summary>
        public IReference CreateIndirectReference(IUniformId context, IUniformId structuralElement) {
            return new SimpleReference(ReferenceType.Indirect, structuralElement);
        }

        public IReference CreateSimpleReference(IUniformId context, IUniformId structuralElement) {
            return new SimpleReference(ReferenceType.Simple, structuralElement);
        }
    }
}
