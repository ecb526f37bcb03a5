/*
 * Holds a formula, and can supply a builder for it or delete it.
 */
namespace Sollavo.Runtime.Calculation.Formulas
{
    public interface IActiveFormulaSlot
    {
        IFormula Formula { get; }
        IFormulaBuilder GetFormulaBuilder();
        void DeleteFormula();
    }
}
