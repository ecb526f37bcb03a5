/*
 * Processes newly opened forms, receiving both their formset view model and the array of opened
 * forms.
 */
using System.Reactive;
using System.Threading.Tasks;
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.IntelliForms.Infrastructure.Interfaces.Processors
{
    public interface IFormsOpenedProcessor
    {
        Task ProcessAsync(IIfFormsetViewModel formsetViewModel, IForm[] forms);
    }
}
