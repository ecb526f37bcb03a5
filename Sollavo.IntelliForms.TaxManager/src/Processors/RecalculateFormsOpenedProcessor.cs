/*
 * Recalculates the whole formset, passing false to Recalculate, each time forms are opened, and
 * returns an already completed task since the work runs synchronously.
 */
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;
using Sollavo.IntelliForms.Infrastructure.Interfaces.Processors;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.IntelliForms.TaxManager.Processors
{
    [Export(typeof (IFormsOpenedProcessor))]
    public class RecalculateFormsOpenedProcessor : IFormsOpenedProcessor
    {
        public Task ProcessAsync(IIfFormsetViewModel formsetViewModel, IForm[] forms)
        {
            formsetViewModel.Formset.Recalculate(false);

            return Task.FromResult(0);
        }
    }
}
