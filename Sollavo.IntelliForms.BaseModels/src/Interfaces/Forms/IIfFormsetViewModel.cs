/*
 * Declares the formset view model tied to its own form and sheet view model types, with a switch
 * for including internal forms.
 */
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.UI.ViewModel;

namespace Sollavo.IntelliForms.BaseModels.Interfaces.Forms
{
    public interface IIfFormsetViewModel : IFormsetViewModel<IIfFormsetViewModel, IIfFormViewModel, IIfSheetViewModel>, IActiveViewModelInfoProvider
    {
        bool IncludeInternalForms { get; set; }
    }
}
