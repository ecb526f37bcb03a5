/*
 * Lists the references found in a calculated value slot's formula by passing the formula held in
 * its FormulaSlot to RuntimeFormulaReferenceCollector.
 */
using Sollavo.Runtime.Calculation.Reference;
using System.Collections.Generic;

namespace Sollavo.Runtime.Structure.Forms.Active
{
    public static class ICalculatedValueSlotExtensions
    {
        public static IList<IReference> GetReferencedItems(this ICalculatedValueSlot calcValueSlot)
        {
            return RuntimeFormulaReferenceCollector.CollectReferences(calcValueSlot.FormulaSlot.Formula);
        }
    }
}
