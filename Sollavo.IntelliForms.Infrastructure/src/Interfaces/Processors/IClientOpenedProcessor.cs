/*
 * Processes a newly opened client's formset view model and asynchronously returns an IDisposable.
 */
using System;
using System.Reactive;
using System.Threading.Tasks;
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;

namespace Sollavo.IntelliForms.Infrastructure.Interfaces.Processors
{
    public interface IClientOpenedProcessor
    {
        Task<IDisposable> ProcessAsync(IIfFormsetViewModel formsetViewModel);
    }
}
