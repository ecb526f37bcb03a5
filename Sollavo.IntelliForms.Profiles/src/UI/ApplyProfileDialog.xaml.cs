using System.Windows;
using System.Windows.Input;
using Sollavo.UI.Wpf.UI;

namespace Sollavo.IntelliForms.Profiles.UI
{
    /// <summary>
    /// Apply Profile: Apply (or a double-click on a profile) applies the selected profile through
    /// the view model and closes the dialog.
    /// </summary>
    public partial class ApplyProfileDialog : StandardDialog
    {
        private readonly ApplyProfileDialogViewModel _viewModel;

        public ApplyProfileDialog(ApplyProfileDialogViewModel viewModel) : base(viewModel)
        {
            _viewModel = viewModel;
            InitializeComponent();
        }

        private void OnApplyClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OnProfileDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (!_viewModel.ApplyCommand.CanExecute())
                return;

            _viewModel.ApplyCommand.Execute();
            Close();
        }
    }
}
