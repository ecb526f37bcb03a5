/*
 * Dialog model whose title and wording switch between the current tab and all tabs, depending on
 * AllTabs.
 */
namespace Sollavo.UI.Wpf.UI
{
    public class ResetFieldsViewModel : StandardDialogViewModel<ResetFieldsResult>
    {
        public bool AllTabs { get; set; }

        public string Title
        {
            get
            {
                return !AllTabs ? "Reset Fields for Current Tab" : "Reset Fields for All Tabs";
            }
        }

        public string tabDescription
        {
            get { return !AllTabs ? "the current" : "each"; }
        }
    }
}
