/*
 * Dialog window whose bindings read the GenericInputViewModel passed to its constructor.
 */
namespace Sollavo.UI.Wpf.UI
{
    public partial class GenericInputDialog : StandardDialog
    {
        public GenericInputDialog(GenericInputViewModel viewModel)
        {
            InitializeComponent();
            this.DataContext = viewModel;
        }
    }
}
