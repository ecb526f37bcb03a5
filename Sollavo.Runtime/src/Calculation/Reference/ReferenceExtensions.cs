/*
 * Follows indirect references to the reference they point at, and copies a reference into a new
 * context through an IReferenceCreator. ResolveIndirect walks the IndirectReference chain until it
 * reaches a reference that is not indirect, or null. DuplicateReference creates a reference of the
 * same kind for the given context, keeping its id and absolute flags. For ranges it passes the
 * sheet id together with the Range instead of the full id.
 */
using System;
using Sollavo.Runtime.Calculation.Values.Services;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Reference
{
	public static class ReferenceExtensions
	{
		/// <summary>
		/// The axes are looked up by name once and kept, and they give the same
		/// Sheet-then-CurrentSheet fallback as GetSheetId.
		/// </summary>
		private static readonly UniformIdAxis _sheetAxis = UniformIdAxis.FindByName("Sheet");
		private static readonly UniformIdAxis _currentSheetAxis = UniformIdAxis.FindByName("CurrentSheet");
		public static IReference ResolveIndirect(this IReference reference)
		{
			// A null input returns null, and a reference that is not indirect is returned as it
			// is.
			while (reference != null && reference.ReferenceType == ReferenceType.Indirect)
			{
				reference = ((IHasIndirectReference)reference).IndirectReference;
			}
			return reference;
		}
        public static IReference DuplicateReference(this IReferenceCreator refCreator, IUniformId context, IReference reference)
        {
            // A null input returns null and the creator is not called.
            if (reference == null)
            {
                return null;
            }
            switch (reference.ReferenceType)
            {
                case ReferenceType.Simple:
                    return refCreator.CreateSimpleReference(context, reference.ReferenceUniformId);
                case ReferenceType.Indirect:
                    // Only the uniform id is passed, and the creator builds the indirect reference
                    // from it.
                    return refCreator.CreateIndirectReference(context, reference.ReferenceUniformId);
                case ReferenceType.MatrixCell:
                    IMatrixCellReference cellRef = (IMatrixCellReference)reference;
                    return refCreator.CreateMatrixCellReference(context, cellRef.ReferenceUniformId,
                        cellRef.RowIsAbsolute, cellRef.ColumnIsAbsolute);
                case ReferenceType.MatrixRange:
                    IMatrixRangeReference rangeRef = (IMatrixRangeReference)reference;
                    // The Sheet-axis parent is preferred, and CurrentSheet is used only when there
                    // is no Sheet parent.
                    IUniformId sheetRef = rangeRef.ReferenceUniformId.GetParentId(_sheetAxis) ?? rangeRef.ReferenceUniformId.GetParentId(_currentSheetAxis);
                    return refCreator.CreateRangeReference(context, sheetRef, rangeRef.Range, rangeRef.Row1IsAbsolute,
                        rangeRef.Column1IsAbsolute, rangeRef.Row2IsAbsolute, rangeRef.Column2IsAbsolute);
                default:
                    // Any other reference type is rejected.
                    throw new ArgumentOutOfRangeException();
            }
        }
	}
}
