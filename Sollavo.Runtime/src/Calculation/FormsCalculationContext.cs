/*
 * Connects a formset to the calculation engine by resolving formula references against it. The
 * constructor builds an engine from the formset's uniform id and a formula evaluator that gets
 * this object twice, so reference and value lookups made during evaluation come back into the Try
 * methods here. Node lookups go through ReferenceNodeResolver over NodeList, while values, cell
 * data and ids are read from the formset through ReferenceValueResolver. Range references are read
 * from the sheet's resolved cell values or the range's matrix, and indirect references are
 * followed recursively. It also attaches indirect precedents to matrix cell nodes and parses
 * reference strings through the parsing host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Formulas;
using Sollavo.Runtime.Calculation.Formulas.Evaluation;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active.Standard;
using Sollavo.Runtime.UniformIds;
using Sollavo.Runtime.Calculation.Parser;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Unparser;


namespace Sollavo.Runtime.Calculation
{
	/// <summary>
	/// This derivation of the CalculationContext supplies all of the form-specific functionality to work
	/// within the context of a form instance.
	/// </summary>
	public class FormsCalculationContext : CalculationContext, IReferenceResolver, IReferenceValueResolver
	{
		private readonly IFormset _formset;
		private readonly IFunctionLibrary _functionLibrary;
		private readonly IParsingHost _parsingHost;
		private readonly IFormulaUnparser _unparser;

		/// <summary>
		/// The fields are assigned before the evaluator is created, because the evaluator holds
		/// this object and may call back into the resolver methods.
		/// </summary>
		public FormsCalculationContext(IFormset formset,  IParsingHost parsingHost, IFunctionLibrary functionLibrary)
			: base(new CalculationEngine(formset.UniformId))
		{
			_parsingHost = parsingHost;
			_functionLibrary = functionLibrary;
			_formset = formset;
			_unparser = new FormulaUnparser();
			FormulaEvaluator = new FormulaEvaluator(this, this, functionLibrary);
		}

		public override IReferenceResolver ReferenceResolver => this;

		public override IReferenceCreator ReferenceCreator => _formset.ReferenceCreator;

		public override IFunctionLibrary FunctionLibrary => _functionLibrary;

		/// <summary>
		/// Resolves against this context's node list rather than the formset, so only references
		/// that already have calculation nodes succeed; a null node maps to false.
		/// </summary>
		bool IReferenceResolver.TryResolveToNode(IReference reference, out CalculationNode result)
		{
			result = ReferenceNodeResolver.Resolve(NodeList, reference);
			return result != null;
		}

		/// <summary>
		/// Any null result from the formset lookup counts as failure, so callers need only check
		/// the return value.
		/// </summary>
		public bool TryResolveToCellData(IReference reference, out ICellData slot)
		{
			slot = ReferenceValueResolver.ResolveToCellData(_formset, reference);
			return slot != null;
		}

		/// <summary>
		/// The resolveMatrixRangeToFirstCell flag is passed through unchanged, leaving range
		/// handling to ReferenceValueResolver.
		/// </summary>
		bool IReferenceValueResolver.TryResolveToCellUniformId(IReference reference, out IUniformId result, bool resolveMatrixRangeToFirstCell)
		{
			result = ReferenceValueResolver.ResolveToCellUniformId(_formset, reference, resolveMatrixRangeToFirstCell);
			return result != null;
		}

		bool IReferenceValueResolver.TryResolveToValue(IReference reference, out Variant result)
		{
			result = ReferenceValueResolver.ResolveToValue(_formset, reference);
			return result != null;
		}

		bool IReferenceValueResolver.TryResolveToEnumerable(IReference reference, out IEnumerable<Variant> result)
		{
			switch (reference.ReferenceType)
			{
				case ReferenceType.Simple:
				case ReferenceType.MatrixCell:
					// A single value is wrapped as a one-item sequence; a failed lookup returns an
					// empty sequence rather than null.
					if (((IReferenceValueResolver)this).TryResolveToValue(reference, out Variant value))
					{
						result = new[] { value };
						return true;
					}
					result = Enumerable.Empty<Variant>();
					return false;
				case ReferenceType.Indirect:
					// The cast assumes every Indirect reference implements IHasIndirectReference;
					// if one does not, the cast throws. The recursion follows chains of
					// indirection until it reaches a non-indirect reference or a null target.
					IReference indirectReference = ((IHasIndirectReference)reference).IndirectReference;
					if (indirectReference != null)
						return ((IReferenceValueResolver) this).TryResolveToEnumerable(indirectReference, out result);
					result = Enumerable.Empty<Variant>();
					return false;
				case ReferenceType.MatrixRange:
					if (reference is RangeReference rangeReference)
					{
						// A range whose sheet cannot be resolved still returns true, yielding one
						// invalid-reference error value so that the formula shows an error.
						result = rangeReference.Sheet.HasObject
							? rangeReference.Sheet.Object.ResolvedCellValues.ItemsInRange(rangeReference.Position)
							: new[] { RuntimeValueProxy.RuntimeErrorInvalidReference };
						return true;
					}
					// A reference typed MatrixRange that is not a RangeReference is treated as a
					// broken invariant rather than a failed lookup.
					throw new InvalidOperationException("Attempt to resolve non-range-ref to list of values");
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		public bool TryResolveToEnumerable(IReference reference, MissingItemHandling missingItemHandling, out IEnumerable<IItemWithMatrixPos<Variant>> result)
		{
			switch (reference.ReferenceType)
			{
				case ReferenceType.Simple:
				case ReferenceType.MatrixCell:
					// Single cells give no positioned items in this overload; callers need a
					// range.
					result = Enumerable.Empty<IItemWithMatrixPos<Variant>>();
					return false;
				case ReferenceType.Indirect:
					var indirectReference = ((IHasIndirectReference)reference).IndirectReference;
					if (indirectReference != null)
						return ((IReferenceValueResolver) this).TryResolveToEnumerable(indirectReference, missingItemHandling, out result);
					result = Enumerable.Empty<IItemWithMatrixPos<Variant>>();
					return false;
				case ReferenceType.MatrixRange:
					if (reference is RangeReference rangeReference)
					{
						// Unlike the overload without positions, an unresolved sheet gives null
						// and false here instead of an error value.
						result = rangeReference.Sheet.HasObject
							? rangeReference.Sheet.Object.ResolvedCellValues
							.ItemsInRangeWithPosition(rangeReference.Range, missingItemHandling)
							: null;
						return result != null;
					}
					throw new InvalidOperationException("Attempt to resolve non-range-ref to list of values");
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Because the reference is resolved before the type test, an indirect reference to a range
		/// yields that range's matrix. Any other non-null reference kind throws.
		/// </summary>
		bool IReferenceValueResolver.TryResolveToMatrix(IReference reference, out IMatrix<Variant> result)
		{
			// Indirect references are followed first; a null result means the indirection did not
			// resolve and counts as a plain failure.
			reference = reference.ResolveIndirect();
			if (reference is RangeReference rangeReference)
			{
				result = rangeReference.Matrix;
				return result != null;
			}
			if (reference == null)
			{
				result = null;
				return false;
			}
			throw new InvalidOperationException("Attempt to resolve non-range-ref to range of values");
		}

		public override string Unparse(INavigableByUniformId context, IFormula formula)
		{
			return _unparser.Unparse(context, formula, null);
		}

		/// <summary>
		/// The node made from hasCalculationNode against this context's node list becomes an
		/// indirect precedent of the matrix cell's node.
		/// </summary>
		public override void AddIndirectPrecendent(INavigableByUniformId elementContext, IHasCalculationNode hasCalculationNode)
		{
			// Only matrix cells get indirect precedents; other elements are ignored silently.
			if (_formset.ResolveId(elementContext.UniformId) is MatrixCell matrixCell)
			{
				matrixCell.Reference.Node.AddIndirectPrecedent(hasCalculationNode.MakeCalculationNode(NodeList));
			}
		}

		/// <summary>
		/// A reference that does not resolve to an existing node is skipped without error, so the
		/// cell gets no precedent for it.
		/// </summary>
		public override void AddIndirectReference(INavigableByUniformId elementContext, IReference reference)
		{
			if (_formset.ResolveId(elementContext.UniformId) is MatrixCell matrixCell)
			{
				var node = matrixCell.Reference.Node;
				if (((IReferenceResolver)this).TryResolveToNode(reference, out var indirectPrecedent))
				{
					node.AddIndirectPrecedent(indirectPrecedent);
				}
			}
		}

		/// <summary>
		/// Returns the parsed reference only when parsing through the parsing host succeeds for the
		/// given element context.
		/// </summary>
		public override IReference ParseReference(INavigableByUniformId elementContext, string referenceString, bool useR1C1Style)
		{
			// R1C1 style is not supported here, so it always gives null, as does a failed parse.
			if(useR1C1Style || !Parser.Parser.ParseReference(_parsingHost, elementContext, referenceString, false, out var reference))
				return null;
			return reference;
		}
	}
}
