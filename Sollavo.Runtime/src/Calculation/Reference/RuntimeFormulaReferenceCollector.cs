/*
 * Collects the references that appear in a formula, in the order the formula's Accept walk reports
 * them. CollectReferences passes a fresh list as the visitor context, and the shared visitor adds
 * each reference it visits. Every other callback does nothing and returns null flow control. A
 * null formula gives an empty list.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Formulas;
using Sollavo.Runtime.Calculation.FunctionSupport;

namespace Sollavo.Runtime.Calculation.Reference
{
	public class RuntimeFormulaReferenceCollector : IFormulaVisitor<ICollection<IReference>>
	{
		/// <summary>
		/// One instance serves all calls because it has no instance fields; each result goes into
		/// the caller's own list.
		/// </summary>
		private static readonly RuntimeFormulaReferenceCollector Visitor = new RuntimeFormulaReferenceCollector();

        public static IList<IReference> CollectReferences(IFormula formula)
        {
        	var refs = new List<IReference>();
            if (formula != null)
            {
				formula.Accept(refs, Visitor);
            }
            return refs;
        }

		public void VisitFormula(ICollection<IReference> refs, int numComponents)
		{
		}

		public FlowControl VisitValue(ICollection<IReference> refs, Variant value)
		{
			return null;
		}

		public FlowControl VisitReference(ICollection<IReference> refs, IReference reference)
		{
			// References are not deduplicated, so a reference visited twice appears twice.
			refs.Add(reference); return null;
		}

		public FlowControl VisitFunction(ICollection<IReference> context, int functionId, int numArguments)
		{
			return null;
		}

		public FlowControl VisitFunction(ICollection<IReference> refs, int functionId, IRuntimeFunction function, int numArguments)
		{
			return null;
		}

		public FlowControl VisitFlowControl(ICollection<IReference> refs, FlowControl flow)
		{
			return null;
		}
	}
}
