/*
 * Callback that receives a formset's view model once the formset closes.
 */
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;

namespace Sollavo.IntelliForms.Infrastructure.Interfaces.Processors
{
    public interface IFormsetClosedProcessor
    {
        void OnFormsetClosed(IIfFormsetViewModel formsetViewModel);
    }
}
