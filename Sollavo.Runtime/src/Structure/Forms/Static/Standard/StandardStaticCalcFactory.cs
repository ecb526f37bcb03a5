/*
 * Creates a new standard StaticCalcForm for the given master id on every call; instances are never
 * shared.
 */
using Sollavo.Runtime.Structure.Forms.Masters;

namespace Sollavo.Runtime.Structure.Forms.Static.Standard
{
    public class StandardStaticCalcFactory : IStaticCalcFormFactory
    {
        public IStaticCalcForm Create(FormMasterId masterId)
        {
            return new StaticCalcForm(masterId);
        }
    }
}
