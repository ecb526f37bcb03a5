/*
 * Wraps an existing ICalculationContext so that formulas are evaluated by a MacroFormulaEvaluator.
 * The evaluator is built from the inner context's event context, reference resolver, function
 * library and event tracker, while reference resolution is delegated to the inner context.
 */
namespace Sollavo.Runtime.Calculation
{
	using Sollavo.Runtime.Calculation.Formulas.Evaluation;
	using Sollavo.Runtime.Calculation.Functions;
	using Sollavo.Runtime.Calculation.Reference;

	public class MacroCalculationContext : IHasFormulaEvaluator, ICanResolveReferences
	{
		private readonly ICalculationContext _inner;
		private readonly IFormulaEvaluator _formulaEvaluator;

		public MacroCalculationContext(ICalculationContext innerContext)
		{
			_inner = innerContext;
			// Built once here, so every read of FormulaEvaluator returns the same evaluator,
			// holding the inner context's services as they were at this moment.
			_formulaEvaluator = new MacroFormulaEvaluator(innerContext.RecalcEventContext,
			                                              innerContext.ReferenceResolver,
			                                              innerContext.FunctionLibrary,
			                                              innerContext.EventTracker);
		}

		public IFormulaEvaluator FormulaEvaluator
		{
			get
			{
				return _formulaEvaluator;
			}
		}

		public IReferenceValueResolver ReferenceResolver
		{
			get
			{
				// Read from the inner context on each call, unlike the evaluator, which keeps the
				// resolver it was given at construction.
				return _inner.ReferenceResolver;
			}
		}
	}
}
