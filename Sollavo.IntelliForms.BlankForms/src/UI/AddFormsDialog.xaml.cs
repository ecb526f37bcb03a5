/*
 * Modal window over the add-forms view model that copies the embedded selection view's input
 * bindings, so its shortcuts work window-wide.
 */
namespace Sollavo.IntelliForms.BlankForms.UI
{
    using System.Windows;

    public partial class AddFormsDialog : Window
    {
        public AddFormsDialog(AddFormsDialogViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
            InputBindings.AddRange(SelectFormsView.InputBindings);
        }
    }
}
