using System.Collections.Generic;
using System.Linq;
using Sollavo.UI.Wpf.UI;

namespace Sollavo.IntelliForms.TaxManager.UI
{
    /// <summary>
    /// The forms marked complete that a save would change, each with a check box, for
    /// <see cref="SaveMultipleCompleteFormsDialog"/>. All start checked. The option starts as
    /// Cancel, so closing the dialog without a button cancels the save.
    /// </summary>
    public class SaveMultipleCompleteFormsViewModel : StandardDialogViewModel<SaveCompleteFormResult>
    {
        public SaveMultipleCompleteFormsViewModel(IEnumerable<SelectableForm> forms)
        {
            Forms = forms.ToList();
            foreach (var form in Forms)
            {
                form.IsSelected = true;
            }

            SelectedOption = SaveCompleteFormResult.Cancel;
        }

        public IList<SelectableForm> Forms { get; private set; }

        /// <summary>
        /// The forms to save: the checked ones after Save, none after Cancel or Don't Save.
        /// </summary>
        public IEnumerable<SelectableForm> SelectedForms
        {
            get
            {
                return SelectedOption == SaveCompleteFormResult.Save
                    ? Forms.Where(f => f.IsSelected).ToList()
                    : new List<SelectableForm>();
            }
        }
    }
}
