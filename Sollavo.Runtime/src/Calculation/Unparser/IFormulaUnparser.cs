/*
 * Turns a formula back into text for a context; the optional adjuster defaults to null.
 */
using Sollavo.Runtime.Calculation.Formulas;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Unparser
{
    public interface IFormulaUnparser
    {
        string Unparse( INavigableByUniformId context, IFormula formula, IUnparseContextAdjuster contextAdjuster = null );
    }
}
