using Sollavo.UI.Wpf.UI;

namespace Sollavo.IntelliForms.TaxManager.UI
{
    /// <summary>
    /// Holds the tab name being edited in <see cref="RenameFormDialog"/> and the button the user
    /// closed it with. The option starts as Cancel, so a dialog closed without a button renames
    /// nothing.
    /// </summary>
    public class RenameFormDialogViewModel : StandardDialogViewModel<RenameFormResult>
    {
        private string _tabName;

        public RenameFormDialogViewModel(string tabName)
        {
            _tabName = tabName;
            SelectedOption = RenameFormResult.Cancel;
        }

        /// <summary>
        /// The form tab's nickname; starts as the current one.
        /// </summary>
        public string TabName
        {
            get { return _tabName; }
            set
            {
                _tabName = value;
                OnPropertyChanged("TabName");
            }
        }
    }
}
