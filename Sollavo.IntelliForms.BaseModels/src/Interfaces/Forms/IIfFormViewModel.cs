using Sollavo.Runtime.UI.ViewModel;

namespace Sollavo.IntelliForms.BaseModels.Interfaces.Forms
{
    /// <summary>
    /// Form contract that ties together the If formset, form and sheet view models. It adds the
    /// name shown on the form's tab and the nickname the user gives the form.
    /// </summary>
    public interface IIfFormViewModel : IFormViewModel<IIfFormsetViewModel, IIfFormViewModel, IIfSheetViewModel>, IInternalViewModel
    {
        string NickName { get; set; }

        string DisplayName { get; }

        double DisplayOrder { get; }
    }
}
