/*
 * Shows a validation failure message in a dialog bound to ValidationFailedViewModel, and places
 * keyboard focus on the edit button once the dialog has loaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Sollavo.UI.Wpf.UI;

namespace Sollavo.Infrastructure.UI
{
    /// <summary>
    /// Interaction logic for ValidationFailedDialog.xaml
    /// </summary>
    public partial class ValidationFailedDialog : StandardDialog
    {
        private ValidationFailedViewModel _viewmodel;

        public ValidationFailedDialog(ValidationFailedViewModel viewModel)
        {
            InitializeComponent();

            _viewmodel = viewModel;

            DataContext = _viewmodel;

            this.Loaded += (s,e)=>
            {
                Keyboard.Focus(this.EditBtn);
            };
        }
    }

    /// <summary>
    /// Message is fixed at construction, while FootnoteMessage can be set afterwards.
    /// </summary>
    public class ValidationFailedViewModel
    {
        public ValidationFailedViewModel(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
        public string FootnoteMessage { get; set; }
    }
}
