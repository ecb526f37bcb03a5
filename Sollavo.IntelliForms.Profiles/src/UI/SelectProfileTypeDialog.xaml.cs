using Sollavo.UI.Wpf.UI;

namespace Sollavo.IntelliForms.Profiles.UI
{
    public partial class SelectProfileTypeDialog : StandardDialog
    {
        public SelectProfileTypeDialog(SelectProfileTypeDialogViewModel viewModel) : base(viewModel)
        {
            // Loads the XAML content after the base constructor has taken the view model.
            InitializeComponent();
        }
    }
}
