using Sollavo.UI.Wpf.UI;

namespace Sollavo.IntelliForms.TaxManager.UI
{
    /// <summary>
    /// The question of <see cref="SaveCompleteFormDialog"/> for one form marked complete. The option
    /// starts as Cancel, so closing the dialog without a button cancels the save.
    /// </summary>
    public class SaveCompleteFormViewModel : StandardDialogViewModel<SaveCompleteFormResult>
    {
        public SaveCompleteFormViewModel(string formName)
        {
            FormName = formName;
            SelectedOption = SaveCompleteFormResult.Cancel;
        }

        public string FormName { get; private set; }

        public string Message
        {
            get
            {
                return $"{FormName} is marked as complete. Saving it will remove the complete mark.\n\nDo you want to save the changes to {FormName}?";
            }
        }
    }
}
