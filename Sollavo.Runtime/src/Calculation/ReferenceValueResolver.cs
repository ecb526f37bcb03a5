using System;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active.Standard;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation
{
    public static class ReferenceValueResolver
    {
        // resolve as far as we get; If it's an indirect ref, return an active cell; If it's a node cell ref, return an active cell;
        // if a range, return null (could return first active cell, or null if range is empty; but we think it's better to return null, 
        // so that the user doesn't forget the ctrl-shift-enter matrix enabling on some formula).
        public static ICell ResolveToActiveCell(INavigableByUniformId formset, IReference reference)
        {
            switch (reference.ReferenceType)
            {
                case ReferenceType.Indirect:
                    return ResolveIndirectRefToActiveCell(formset, reference as IHasIndirectReference);
                case ReferenceType.MatrixCell:
                    return ResolveCellNodeToActiveCell(formset, reference);
                case ReferenceType.MatrixRange:
                    return null;
                case ReferenceType.Simple:
                    throw new NotImplementedException();
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// A missing indirect target yields null; otherwise resolution recurses on the target
        /// reference, which may itself be indirect.
        /// </summary>
        static ICell ResolveIndirectRefToActiveCell(INavigableByUniformId formset, IHasIndirectReference hasIndirectReference)
        {
            var indirectRef = hasIndirectReference.IndirectReference;
            if (indirectRef == null)
                return null;

            // not a CachedIndirectRef
            return ResolveToActiveCell(formset, indirectRef);
        }

        /// <summary>
        /// A CellReference carries its cell directly; any other reference must implement
        /// IMatrixCellReference and is looked up by uniform id, otherwise InvalidOperationException
        /// is thrown.
        /// </summary>
        static ICell ResolveCellNodeToActiveCell(INavigableByUniformId formset, IReference reference)
        {
            // try to resolve MatrixCellRef from
            var cellNode = reference as CellReference;
            MatrixCellRef matrixCellRef;
            if (cellNode == null)
            {
                var refersToCell = reference as IMatrixCellReference;
                if (refersToCell == null)
                    throw new InvalidOperationException();

                matrixCellRef = formset.ResolveId(refersToCell.ReferenceUniformId) as MatrixCellRef;
            }
            else
            {
                matrixCellRef = cellNode.CellRef;
            }

            // A null result, or an owner without an object, resolves to no cell; so does a cell
            // slot that holds no object.
            if (matrixCellRef != null && matrixCellRef.Owner.HasObject)
            {
                // if it has an object
                if (matrixCellRef.HasObject)
                    return matrixCellRef.Object;

                // Obs: previously it was assumed that the spreadsheet/matrix had an
                // item containing an empty variant value, but that assumption is no longer valid
                return null;
            }

            return null;
        }
        
        
        
        /// <summary>
        /// Errors are returned as runtime error values, not thrown, except for a Simple or unknown
        /// reference type.
        /// </summary>
        public static Variant ResolveToValue(INavigableByUniformId formset, IReference reference)
        {
            switch (reference.ReferenceType)
            {
                case ReferenceType.Indirect:
                    return ResolveIndirectRefToValue(formset, reference as IHasIndirectReference);
                case ReferenceType.MatrixCell:
                    return ResolveCellNodeToValue(formset, reference);
                case ReferenceType.MatrixRange:
                    return ResolveMatrixRefToValue(formset, reference);
                case ReferenceType.Simple:
                    throw new NotImplementedException();
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        // resolve the cell
        // if the reference is single cell based, then return it
        // if the reference is a range based one, then return null if the boolean is false, else return the first cell in the range
        public static IUniformId ResolveToCellUniformId(INavigableByUniformId formset, IReference reference, bool resolveMatrixRangeToFirstCell)
        {
            switch (reference.ReferenceType)
            {
                case ReferenceType.Indirect:
                    return ResolveIndirectRefToCellUniformId(formset, reference as IHasIndirectReference, resolveMatrixRangeToFirstCell);
                case ReferenceType.MatrixCell:
                    return reference.ReferenceUniformId;
                case ReferenceType.MatrixRange:
                    return ResolveMatrixRefToCellUniformId(formset, reference, resolveMatrixRangeToFirstCell);
                case ReferenceType.Simple:
                    throw new NotImplementedException();
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// A missing indirect target yields null rather than an error value.
        /// </summary>
        static IUniformId ResolveIndirectRefToCellUniformId(INavigableByUniformId formset, IHasIndirectReference hasIndirectReference, bool resolveMatrixRangeToFirstCell)
        {
            var indirectRef = hasIndirectReference.IndirectReference;
            if (indirectRef == null)
                return null;

            return ResolveToCellUniformId(formset, indirectRef, resolveMatrixRangeToFirstCell);
        }

        /// <summary>
        /// A multi-cell range resolves to null unless the caller asks for its first cell; a
        /// single-cell range always resolves to Cell1.
        /// </summary>
        static IUniformId ResolveMatrixRefToCellUniformId(INavigableByUniformId formset, IReference reference, bool resolveMatrixRangeToFirstCell)
        {
            var matrixRef = (IMatrixRangeReference)reference;

            if (!matrixRef.Range.IsSingleCell && !resolveMatrixRangeToFirstCell)
                return null;

            // we know the reference is to a range node, but it might be to a single cell; its first cell is what we want

            return matrixRef.ReferenceUniformId.CreateChildId(FormsetUniformIdAxis.MatrixCell, matrixRef.Range.Cell1);
        }

        /// <summary>
        /// An indirect reference with no target evaluates to the invalid-name error.
        /// </summary>
        static Variant ResolveIndirectRefToValue(INavigableByUniformId formset, IHasIndirectReference hasIndirectReference)
        {
            var indirectRef = hasIndirectReference.IndirectReference;
            if (indirectRef == null)
                return RuntimeValueProxy.RuntimeErrorInvalidName;
            
            // not a CachedIndirectRef, so we always resolve
            return ResolveToValue(formset, indirectRef);
        }

        /// <summary>
        /// Resolution is the same as for the active cell, but mapped to values: an existing slot
        /// with no object is Variant.Empty, while an unresolvable cell or missing owner object is
        /// the invalid-reference error.
        /// </summary>
        static Variant ResolveCellNodeToValue(INavigableByUniformId formset, IReference reference)
        {
            var cellNode = reference as CellReference;
            MatrixCellRef matrixCellRef;
            if (cellNode == null)
            {
                var refersToCell = reference as IMatrixCellReference;
                if(refersToCell == null)
                    throw new InvalidOperationException();

                matrixCellRef = formset.ResolveId(refersToCell.ReferenceUniformId) as MatrixCellRef;
            }
            else
            {
                matrixCellRef = cellNode.CellRef;
            }

            if (matrixCellRef != null && matrixCellRef.Owner.HasObject)
            {
                // if it has an object
                if (matrixCellRef.HasObject)
                    return matrixCellRef.Object.Value;

                return Variant.Empty;
            }

            return RuntimeValueProxy.RuntimeErrorInvalidReference;
        }

        /// <summary>
        /// Only a single-cell range yields a value; a larger range is the invalid-value error,
        /// since a scalar cannot be taken from it here.
        /// </summary>
        static Variant ResolveMatrixRefToValue(INavigableByUniformId formset, IReference reference)
        {
            var matrixRef = (IMatrixRangeReference)reference;

            if (!matrixRef.Range.IsSingleCell)
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
                
            // we know the reference is to a range node, but it might be to a single cell; its first cell is what we want

            var sheetId = matrixRef.GetSheetId();
            // A missing sheet id is invalid-value, while an id that does not resolve to a Sheet is
            // invalid-reference.
            if (sheetId == null)
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            var sheet = formset.ResolveId(sheetId) as Sheet;
            if (sheet == null)
                return RuntimeValueProxy.RuntimeErrorInvalidReference;

            // An unpopulated cell reads as Variant.Empty rather than an error.
            var cell = sheet.SpreadsheetCells.GetItem(matrixRef.Range.Cell1);
            if (cell == null)
                return Variant.Empty;

            return cell.Value;
        }

        /// <summary>
        /// Resolve a reference to a cell data object
        /// </summary>
        /// <param name="formset"></param>
        /// <param name="reference"></param>
        /// <returns>Null if the reference couldn't be resolved to a cell; otherwise, any cell data</returns>
        public static ICellData ResolveToCellData(INavigableByUniformId formset, IReference reference)
        {
            switch (reference.ReferenceType)
            {
                case ReferenceType.Indirect:
                    return ResolveIndirectRefToCellData(formset, reference as IHasIndirectReference);
                case ReferenceType.MatrixCell:
                    return ResolveCellNodeToCellData(formset, reference);
                case ReferenceType.MatrixRange:
                    return null;
                case ReferenceType.Simple:
                    throw new NotImplementedException();
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Like the other indirect cases, a null target yields null and otherwise resolution
        /// recurses.
        /// </summary>
        static ICellData ResolveIndirectRefToCellData(INavigableByUniformId formset, IHasIndirectReference hasIndirectReference)
        {
            var indirectRef = hasIndirectReference.IndirectReference;
            if (indirectRef == null)
                return null;
            // not a CachedIndirectRef
            return ResolveToCellData(formset, indirectRef);
        }

        /// <summary>
        /// Mirrors ResolveCellNodeToActiveCell but returns the cell as ICellData; every unresolved
        /// case is null.
        /// </summary>
        static ICellData ResolveCellNodeToCellData(INavigableByUniformId formset, IReference reference)
        {
            // try to resolve MatrixCellRef from
            var cellNode = reference as CellReference;
            MatrixCellRef matrixCellRef;
            if (cellNode == null)
            {
                var refersToCell = reference as IMatrixCellReference;
                if (refersToCell == null)
                    throw new InvalidOperationException();

                matrixCellRef = formset.ResolveId(refersToCell.ReferenceUniformId) as MatrixCellRef;
            }
            else
            {
                matrixCellRef = cellNode.CellRef;
            }

            if (matrixCellRef != null && matrixCellRef.Owner.HasObject)
            {
                // if it has an object
                if (matrixCellRef.HasObject)
                    return matrixCellRef.Object;

                // Obs: previously it was assumed that the spreadsheet/matrix had an
                // item containing an empty variant value, but that assumption is no longer valid
                return null;
            }

            return null;
        }
    
    }
}
