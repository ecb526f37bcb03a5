/*
 * Binds the state selection dialog to its view model and answers the view model's request to
 * confirm. It opens a modal confirmation dialog owned by the main window. Only a confirmed result
 * commits the selection and sets DialogResult to true.
 */
using System.Collections.Generic;
using System.Windows;
using Sollavo.Core.Model;
using Sollavo.UI.Wpf.UI;

namespace Sollavo.IntelliForms.BlankForms.Authorization
{
    public partial class SelectStatesDialog : StandardDialog
    {
        private readonly SelectStatesViewModel _viewModel;
        public SelectStatesDialog(SelectStatesViewModel viewModel)
        {
            InitializeComponent();
            _viewModel = viewModel;
            DataContext = _viewModel;
            _viewModel.ShowStateFormsDialog += ShowStateFormsDialogHandler;
        }

        protected void ShowStateFormsDialogHandler(object sender, CancelEventArgs<List<string>> args)
        {
            var confirmationViewModel = new SelectStatesConfirmationViewModel(_viewModel.InstalledStates, _viewModel.SelectedStates);
            var confirmationDlg = new SelectStatesConfirmationDialog(confirmationViewModel);
            confirmationDlg.Owner = Application.Current.MainWindow;
            var result = confirmationDlg.ShowDialog();
            // ShowDialog returns a nullable bool, so both false and null leave the selection
            // uncommitted.
            if (result == true)
            {
                _viewModel.UpdateSelectedStates();
                DialogResult = true;
            }
        }
    }
}
