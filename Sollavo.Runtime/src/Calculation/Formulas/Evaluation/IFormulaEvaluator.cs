/*
 * Evaluates an IFormula for an element, giving the new value through out newValue and a
 * FormulaEvaluationResult status.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Formulas.Evaluation
{
    public interface IFormulaEvaluator
    {
        FormulaEvaluationResult Evaluate( INavigableByUniformId elementContext, IFormula formula, Variant priorValue, CalculationNode currentNode, out Variant newValue );
    }
}
