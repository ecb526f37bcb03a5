/*
 * Dialog that hands its view model and owner window to the base dialog, then binds its content to
 * that view model.
 */
namespace Sollavo.UI.Wpf.UI
{
    public partial class HelpAlternativeDialog : StandardDialog
    {
        public HelpAlternativeDialog(HelpAlternativeDialogViewModel viewModel, System.Windows.Window owner)
            : base(viewModel, owner)
        {
            this.DataContext = viewModel;

            InitializeComponent();
        }
    }
}
