/*
 * Creates a static calc form for a given form master id.
 */
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;

namespace Sollavo.Runtime.Structure.Forms.Static
{
    public interface IStaticCalcFormFactory
    {
        IStaticCalcForm Create(FormMasterId masterId);
    }
}
