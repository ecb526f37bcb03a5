/*
 * Shows the welcome message as a modal dialog centred on the currently active window.
 */
namespace Sollavo.IntelliForms.BlankForms
{
    using System.ComponentModel.Composition;
    using Interfaces;
    using Runtime.Windows;
    using UI;
    using System.Windows;

    [Export(typeof(IWelcomeDialogPresenter))]
    public class WelcomeDialogPresenter : IWelcomeDialogPresenter
    {
        public void ShowDialog()
        {
            var viewModel = new WelcomeMessageDialogViewModel();
            var dialog = new WelcomeMessageDialog(viewModel)
            {
                Owner = Application.Current.GetCurrentActiveWindow(),
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            // Blocks until the user closes the dialog.
            dialog.ShowDialog();
        }
    }
}
