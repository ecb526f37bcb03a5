/*
 * Lists the outcomes IFormulaEvaluator.Evaluate reports alongside its out value.
 */
namespace Sollavo.Runtime.Calculation.Formulas.Evaluation
{
    public enum FormulaEvaluationResult
    {
        ValueChanged,
        ValueUnchanged,
        ValueUncompared,
        NoValueReturned
    }
}
