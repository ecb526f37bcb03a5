/*
 * A value slot that also exposes an active formula slot.
 */
using Sollavo.Runtime.Calculation.Formulas;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Structure.Forms.Active
{
  public interface ICalculatedValueSlot : IValueSlot
  {
    IActiveFormulaSlot FormulaSlot { get; }
  }
}
