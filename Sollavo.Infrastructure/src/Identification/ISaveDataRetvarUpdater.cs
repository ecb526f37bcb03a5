/*
 * Writes machine information into a formset and decides whether given machine information counts
 * as a significant change.
 */
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Infrastructure.Identification
{
    public interface ISaveDataRetvarUpdater
    {
        void UpdateMachineInfo(IFormset formset, MachineInfo info);

        bool IsSignificantChange(IFormset formset, MachineInfo info);
    }
}
