/*
 * Exposes the active formset view model as an observable and can focus its active sheet.
 */
using System;
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;

namespace Sollavo.IntelliForms.Infrastructure.Interfaces
{
    public interface IActiveFormsetViewModelProvider
    {
        IObservable<IIfFormsetViewModel> ActiveFormset { get; }

        void FocusActiveSheet();
    }
}
