/*
 * Shows the start-up welcome dialog by passing its view model to StandardDialog and then loading
 * the XAML content.
 */
using Sollavo.UI.Wpf.UI;

namespace Sollavo.IntelliForms.BlankForms.UI
{
    public partial class WelcomeMessageDialog : StandardDialog
    {
        public WelcomeMessageDialog(WelcomeMessageDialogViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();
        }
    }
}
