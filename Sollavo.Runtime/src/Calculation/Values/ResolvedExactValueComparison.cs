/*
 * Extends the exact value comparison so that an operand that is a reference or a value-array
 * reference is first resolved to the value it points at, and the comparison then runs again on
 * that value. Simple references go through the context's reference resolver, and cell and range
 * references go through sheet and cell handles. Indirect references are followed recursively, and
 * value-array references are collapsed with FollowRefsToValue. When resolution fails, the result
 * is one of three fallback results that derived classes supply and the constructor fetches once.
 * The public overloads pass the other operand as state to generic helpers, with this instance as
 * the visitor.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core.Values;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active.Standard;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Values
{
	/// <summary>
	/// Comparison mechanisms that use references etc as needed.
	/// This allows matching definedNames and such.
	/// </summary>
	public abstract class ResolvedExactValueComparison<TResult>: ExactValueComparison<TResult>
	{
		/// <summary>
		/// Fallback results returned whenever resolution cannot produce a value. The value result
		/// is returned by the default range handling, the reference result when a reference or its
		/// sheet cannot be found, and the name result when an indirect reference has no target.
		/// </summary>
		protected TResult _invalidValueCompareResult;
		protected TResult _invalidReferenceCompareResult;
		protected TResult _invalidNameCompareResult;

		/// <summary>
		/// These are called once from the base constructor, before any derived constructor body
		/// runs, so their results must not depend on state a derived constructor sets.
		/// </summary>
		protected abstract TResult InvalidValueCompareResult();
		protected abstract TResult InvalidReferenceCompareResult();
		protected abstract TResult InvalidNameCompareResult();

		protected ResolvedExactValueComparison(bool elementwiseArray): base(elementwiseArray)
		{
			// The factories are cached here, so every failure path returns the same stored result
			// instead of calling the abstract method again.
			_invalidNameCompareResult = InvalidNameCompareResult();
			_invalidReferenceCompareResult = InvalidReferenceCompareResult();
			_invalidValueCompareResult = InvalidValueCompareResult();
		}

		// The following override ensures that we follow refs that recursively reference each other and can catch
		// circular references.
		public override TResult Visit(IRuntimeFunctionContext context, Variant arg2, IValueArrayRef arg1)
		{
			return arg1.FollowRefsToValue().Accept(context, arg2, this);
		}

		/// <summary>
		/// A cell data array is compared through its ValueArray, so it takes the same path as the
		/// value array it wraps.
		/// </summary>
		public override TResult Visit(IRuntimeFunctionContext context, Variant arg2, ICellDataArray arg1)
		{
			return Visit(context, arg2, arg1.ValueArray);
		}

		/// <summary>
		/// By default a reference to a whole range compares as an invalid value. Derived classes
		/// override this to compare ranges; the sheet passed in has already been confirmed to
		/// exist.
		/// </summary>
		protected virtual TResult VisitCellRange(IRuntimeFunctionContext context, Variant arg2, ISheet sheet, MatrixRange range)
		{
			return _invalidValueCompareResult;
		}
		protected virtual TResult VisitMatrixCell(IRuntimeFunctionContext context, Variant arg2, ICell matrixCell)
		{
			// The cell's stored variant is re-dispatched through Accept, so a cell that itself
			// holds a reference is resolved again by this visitor.
			return matrixCell.Value.Variant.Accept(context, arg2, this);
		}

		protected virtual TResult VisitMissingMatrixCell(IRuntimeFunctionContext context, Variant arg2, ISheet sheet, MatrixPos pos)
		{
			// A position with no cell object on an existing sheet is treated as an Empty special
			// value, not as an error.
			return VisitSpecial(context, arg2, VariantTypeCode.Empty);  // no cell || defined but no value
		}

		public override TResult Visit(IRuntimeFunctionContext context, Variant arg2, IReference reference)
		{
			// The `as` casts below yield null when an object's type code does not match the
			// interface it implements. Any type code outside these four throws.
			switch (reference.ReferenceType)
			{
				case ReferenceType.Simple:
					return VisitSimpleReference(context, arg2, reference);
					
				case ReferenceType.Indirect:
					return VisitIndirectReference(context, arg2, reference as IHasIndirectReference);

				case ReferenceType.MatrixCell:
					return VisitMatrixCellReference(context, arg2, reference as IMatrixCellReference);

				case ReferenceType.MatrixRange:
					return VisitMatrixRangeReference(context, arg2, reference as IMatrixRangeReference);
					
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		protected virtual TResult VisitSimpleReference(IRuntimeFunctionContext context, Variant arg2, IReference reference)
		{
			Variant variantValue;
			// On success, Accept re-dispatches on the resolved value's runtime type with arg2
			// still as the other operand. On failure the cached invalid-reference result is
			// returned.
			if (context.ReferenceResolver.TryResolveToValue(reference, out variantValue))  // Handles refs to outer sheet vars and macro sheet vars
			{
				return variantValue.Accept(context, arg2, this);
			}
			return _invalidReferenceCompareResult;
		}

		protected virtual TResult VisitMatrixRangeReference(IRuntimeFunctionContext context, Variant arg2, IMatrixRangeReference reference)
		{
			var rangeReference = reference as RangeReference;
			// The sheet handle carried by a RangeReference is preferred. Otherwise the uniform id
			// is looked up, and an id that resolves to something other than a SheetRef becomes
			// null and falls through to the invalid-reference result.
			var sheetRef = rangeReference != null? rangeReference.Sheet : (context.FunctionContext.ResolveId(reference.ReferenceUniformId) as SheetRef);
			// A handle whose HasObject is false points at a sheet that is not present, which
			// counts as a broken reference.
			if (sheetRef != null && sheetRef.HasObject)
			{
				return VisitCellRange(context, arg2, sheetRef.Object, reference.Range);
			}
			return _invalidReferenceCompareResult;
		}

		protected virtual TResult VisitMatrixCellReference(IRuntimeFunctionContext context, Variant arg2, IMatrixCellReference reference)
		{
			var cellReference = reference as CellReference;
			var matrixCellRef = cellReference != null ? cellReference.CellRef : (context.FunctionContext.ResolveId(reference.ReferenceUniformId) as MatrixCellRef);
			// The owning sheet must exist. Within an existing sheet the cell itself may be absent,
			// and that case becomes Empty rather than an error.
			if(matrixCellRef != null && matrixCellRef.Owner.HasObject)
			{
				if(matrixCellRef.HasObject)
				{
					return VisitMatrixCell(context, arg2, matrixCellRef.Object);
				}
				return VisitMissingMatrixCell(context, arg2, matrixCellRef.Owner.Object, reference.Position);
			}
			return _invalidReferenceCompareResult;
		}

		protected virtual TResult VisitIndirectReference(IRuntimeFunctionContext context, Variant arg2, IHasIndirectReference hasIndirectReference)
		{
			var indirect = hasIndirectReference.IndirectReference;
			// A null target returns the name result, not the reference result, so an undefined
			// name can be told apart from a broken reference. A non-null target goes back through
			// Visit, so chains of indirect references are followed until a non-indirect one is
			// reached.
			if(indirect != null)
			{
				return Visit(context, arg2, indirect);
			}
			return _invalidNameCompareResult;
		}

#region "Generic versions"


		/// <summary>
		/// Each generic helper mirrors its non-generic counterpart above, but hands the resolved
		/// value to the supplied visitor with a TState first operand. The fallback results still
		/// come from this instance's cached fields, not from that visitor.
		/// </summary>
		protected virtual TResult VisitCellRange<TState>(IRuntimeFunctionContext context, TState arg1, ISheet sheet, MatrixRange range, IRuntimeValueVisitorWithState<IRuntimeFunctionContext, TState, TResult> visitor)
		{
			return _invalidValueCompareResult;
		}
		/// <summary>
		/// Continues on the cell's stored variant with the supplied visitor, so that visitor, not
		/// this one, sees the cell value.
		/// </summary>
		protected virtual TResult VisitMatrixCell<TState>(IRuntimeFunctionContext context, TState arg1, ICell matrixCell, IRuntimeValueVisitorWithState<IRuntimeFunctionContext, TState, TResult> visitor)
		{
			return matrixCell.Value.Variant.Accept(context, arg1, visitor);
		}

		protected virtual TResult VisitMissingMatrixCell<TState>(IRuntimeFunctionContext context, TState arg1, ISheet sheet, MatrixPos pos, IRuntimeValueVisitorWithState<IRuntimeFunctionContext, TState, TResult> visitor)
		{
			// The Empty special goes to the supplied visitor. The missing cell's sheet and
			// position are not used by this default.
			return visitor.VisitSpecial(context, arg1, VariantTypeCode.Empty);  // no cell || defined but no value
		}

		/// <summary>
		/// Same dispatch as the non-generic Visit over reference types, with the visitor threaded
		/// through each branch.
		/// </summary>
		protected virtual TResult Visit<TState>(IRuntimeFunctionContext context, TState arg1, IReference reference, IRuntimeValueVisitorWithState<IRuntimeFunctionContext, TState, TResult> visitor)
		{
			switch (reference.ReferenceType)
			{
				case ReferenceType.Simple:
					return VisitSimpleReference(context, arg1, reference, visitor);

				case ReferenceType.Indirect:
					return VisitIndirectReference(context, arg1, reference as IHasIndirectReference, visitor);

				case ReferenceType.MatrixCell:
					return VisitMatrixCellReference(context, arg1, reference as IMatrixCellReference, visitor);

				case ReferenceType.MatrixRange:
					return VisitMatrixRangeReference(context, arg1, reference as IMatrixRangeReference, visitor);

				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		protected virtual TResult VisitSimpleReference<TState>(IRuntimeFunctionContext context, TState arg1, IReference reference, IRuntimeValueVisitorWithState<IRuntimeFunctionContext, TState, TResult> visitor)
		{
			Variant variantValue;
			// The resolved value is accepted with arg1 as state and the supplied visitor.
			if (context.ReferenceResolver.TryResolveToValue(reference, out variantValue))  // Handles refs to outer sheet vars and macro sheet vars
			{
				return variantValue.Accept(context, arg1, visitor);
			}
			return _invalidReferenceCompareResult;
		}

		protected virtual TResult VisitMatrixRangeReference<TState>(IRuntimeFunctionContext context, TState arg1, IMatrixRangeReference reference, IRuntimeValueVisitorWithState<IRuntimeFunctionContext, TState, TResult> visitor)
		{
			var rangeReference = reference as RangeReference;
			var sheetRef = rangeReference != null ? rangeReference.Sheet : (context.FunctionContext.ResolveId(reference.ReferenceUniformId) as SheetRef);
			if (sheetRef != null && sheetRef.HasObject)
			{
				// Range handling is delegated to the generic VisitCellRange, whose default ignores
				// the visitor and returns the invalid-value result.
				return VisitCellRange(context, arg1, sheetRef.Object, reference.Range, visitor);
			}
			return _invalidReferenceCompareResult;
		}

		protected virtual TResult VisitMatrixCellReference<TState>(IRuntimeFunctionContext context, TState arg1, IMatrixCellReference reference, IRuntimeValueVisitorWithState<IRuntimeFunctionContext, TState, TResult> visitor)
		{
			var cellReference = reference as CellReference;
			var matrixCellRef = cellReference != null ? cellReference.CellRef : (context.FunctionContext.ResolveId(reference.ReferenceUniformId) as MatrixCellRef);
			// For example, a MatrixCell reference to an existing sheet whose cell object is
			// absent, compared against 5.0, reaches VisitMissingMatrixCell and then
			// visitor.VisitSpecial(context, 5.0, Empty).
			if(matrixCellRef != null && matrixCellRef.Owner.HasObject)
			{
				if(matrixCellRef.HasObject)
				{
					return VisitMatrixCell(context, arg1, matrixCellRef.Object, visitor);
				}
				return VisitMissingMatrixCell(context, arg1, matrixCellRef.Owner.Object, reference.Position, visitor);
			}
			return _invalidReferenceCompareResult;
		}

		protected virtual TResult VisitIndirectReference<TState>(IRuntimeFunctionContext context, TState arg1, IHasIndirectReference hasIndirectReference, IRuntimeValueVisitorWithState<IRuntimeFunctionContext, TState, TResult> visitor)
		{
			var indirect = hasIndirectReference.IndirectReference;
			if(indirect != null)
			{
				// Recursion stays in the generic Visit, so every step of an indirect chain uses
				// the same supplied visitor.
				return Visit(context, arg1, indirect, visitor);
			}
			return _invalidNameCompareResult;
		}

		/// <summary>
		/// The first operand becomes TState and the reference on the right is resolved. The
		/// resolved value is then accepted with the original arg1, so arg1's type is preserved
		/// through resolution.
		/// </summary>
		public override TResult Visit(IRuntimeFunctionContext context, VariantTypeCode arg1, IReference arg2)
		{
			return Visit(context, arg1, arg2, this);
		}

		// The following override ensures that we follow refs that recursively reference each other and can catch
		// circular references.
		public override TResult Visit(IRuntimeFunctionContext context, VariantTypeCode arg1, IValueArrayRef arg2)
		{
			return arg2.FollowRefsToValue().Accept(context, arg1, this);
		}

		/// <summary>
		/// A number is compared against a reference the same way. A simple reference that resolves
		/// to a string ends up in whatever overload Accept selects for a double first operand and a
		/// string.
		/// </summary>
		public override TResult Visit(IRuntimeFunctionContext context, double arg1, IReference arg2)
		{
			return Visit(context, arg1, arg2, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, double arg1, IValueArrayRef arg2)
		{
			return arg2.FollowRefsToValue().Accept(context, arg1, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, int arg1, IReference arg2)
		{
			return Visit(context, arg1, arg2, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, int arg1, IValueArrayRef arg2)
		{
			return arg2.FollowRefsToValue().Accept(context, arg1, this);
		}

		/// <summary>
		/// The remaining IReference overloads differ only in the first operand's type, and each
		/// passes that operand unchanged as state.
		/// </summary>
		public override TResult Visit(IRuntimeFunctionContext context, string arg1, IReference arg2)
		{
			return Visit(context, arg1, arg2, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, string arg1, IValueArrayRef arg2)
		{
			return arg2.FollowRefsToValue().Accept(context, arg1, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, bool arg1, IReference arg2)
		{
			return Visit(context, arg1, arg2, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, bool arg1, IValueArrayRef arg2)
		{
			return arg2.FollowRefsToValue().Accept(context, arg1, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, Guid arg1, IReference arg2)
		{
			return Visit(context, arg1, arg2, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, Guid arg1, IValueArrayRef arg2)
		{
			return arg2.FollowRefsToValue().Accept(context, arg1, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, DateTime arg1, IReference arg2)
		{
			return Visit(context, arg1, arg2, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, DateTime arg1, IValueArrayRef arg2)
		{
			return arg2.FollowRefsToValue().Accept(context, arg1, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, EnhancedValue arg1, IReference arg2)
		{
			return Visit(context, arg1, arg2, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, EnhancedValue arg1, IValueArrayRef arg2)
		{
			return arg2.FollowRefsToValue().Accept(context, arg1, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, AppDefinedValue arg1, IReference arg2)
		{
			return Visit(context, arg1, arg2, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, AppDefinedValue arg1, IValueArrayRef arg2)
		{
			return arg2.FollowRefsToValue().Accept(context, arg1, this);
		}

		/// <summary>
		/// The enumerable is carried as state without enumeration, and only the reference side is
		/// resolved here.
		/// </summary>
		public override TResult Visit(IRuntimeFunctionContext context, IEnumerable<Variant> arg1, IReference arg2)
		{
			return Visit(context, arg1, arg2, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, IEnumerable<Variant> arg1, IValueArrayRef arg2)
		{
			return arg2.FollowRefsToValue().Accept(context, arg1, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, byte[] arg1, IReference arg2)
		{
			return Visit(context, arg1, arg2, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, byte[] arg1, IValueArrayRef arg2)
		{
			return arg2.FollowRefsToValue().Accept(context, arg1, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, decimal arg1, IReference arg2)
		{
			return Visit(context, arg1, arg2, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, decimal arg1, IValueArrayRef arg2)
		{
			return arg2.FollowRefsToValue().Accept(context, arg1, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, CalcValueError arg1, IReference arg2)
		{
			return Visit(context, arg1, arg2, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, CalcValueError arg1, IValueArrayRef arg2)
		{
			return arg2.FollowRefsToValue().Accept(context, arg1, this);
		}

		/// <summary>
		/// When both operands are references, only arg2 is resolved here. Resolving arg1 is left to
		/// whichever overload Accept reaches with the resolved value.
		/// </summary>
		public override TResult Visit(IRuntimeFunctionContext context, IReference arg1, IReference arg2)
		{
			return Visit(context, arg1, arg2, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, IReference arg1, IValueArrayRef arg2)
		{
			return arg2.FollowRefsToValue().Accept(context, arg1, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, RuntimeLambda arg1, IReference arg2)
		{
			return Visit(context, arg1, arg2, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, RuntimeLambda arg1, IValueArrayRef arg2)
		{
			return arg2.FollowRefsToValue().Accept(context, arg1, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, IValueArray arg1, IReference arg2)
		{
			return Visit(context, arg1, arg2, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, IValueArray arg1, IValueArrayRef arg2)
		{
			return arg2.FollowRefsToValue().Accept(context, arg1, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, ICellDataArray arg1, IReference arg2)
		{
			return Visit(context, arg1, arg2, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, ICellDataArray arg1, IValueArrayRef arg2)
		{
			return arg2.FollowRefsToValue().Accept(context, arg1, this);
		}

		/// <summary>
		/// A value-array reference on the left is not followed here. It is passed as state while
		/// the right-hand reference is resolved.
		/// </summary>
		public override TResult Visit(IRuntimeFunctionContext context, IValueArrayRef arg1, IReference arg2)
		{
			return Visit(context, arg1, arg2, this);
		}

		/// <summary>
		/// Only arg2 is collapsed to its value; arg1 stays a value-array reference until a later
		/// dispatch handles it.
		/// </summary>
		public override TResult Visit(IRuntimeFunctionContext context, IValueArrayRef arg1, IValueArrayRef arg2)
		{
			return arg2.FollowRefsToValue().Accept(context, arg1, this);
		}

#endregion
	}
}
