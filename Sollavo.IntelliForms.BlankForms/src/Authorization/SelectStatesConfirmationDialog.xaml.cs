using Sollavo.UI.Wpf.UI;

namespace Sollavo.IntelliForms.BlankForms.Authorization
{
    /// <summary>
    /// Shows the states to be activated; OK gives true and Cancel false from ShowDialog.
    /// </summary>
    public partial class SelectStatesConfirmationDialog : StandardDialog
    {
        public SelectStatesConfirmationDialog(SelectStatesConfirmationViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();
        }
    }
}
