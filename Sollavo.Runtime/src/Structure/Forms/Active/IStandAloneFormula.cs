/*
 * An active formula slot that evaluates to a Variant against an element context the caller passes
 * in.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Formulas;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms.Active
{
  public interface IStandAloneFormula : IActiveFormulaSlot
  {
    Variant Evaluate(INavigableByUniformId elementContext);
  }
}
