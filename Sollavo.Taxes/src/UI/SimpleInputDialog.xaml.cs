/*
 * Shows a modal prompt for one text value and returns what was typed, or null when the dialog is
 * not confirmed. ShowDialog builds the window around a SimpleInputDialogViewModel and, after an
 * OK, reads the answer from that model's Input. Both OK and the Return key go through
 * ValidateInputBeforeClosing, so the dialog can only close with a result once
 * InputBox.ValidateInput passes. After a failed attempt, a temporary TextChanged handler hides the
 * error again as soon as the text becomes valid.
 */
namespace Sollavo.Taxes.UI
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using Prism.Commands;

    using Sollavo.Runtime.Calculation.Validation;
    using Sollavo.UI.Wpf.UI;

    public partial class SimpleInputDialog : StandardDialog
    {
        private readonly SimpleInputDialogViewModel _viewModel;

        private SimpleInputDialog(SimpleInputDialogViewModel viewModel, Window owner)
            : base(viewModel, owner)
        {
            this.InitializeComponent();

            // Both OK and Return go through this check rather than closing directly, so an invalid
            // value never produces a result.
            this.OkButtonHandler = new DelegateCommand<object>(this.ValidateInputBeforeClosing);

            this._viewModel = viewModel;
            // Selecting the starting text lets the user overwrite a prefilled value by typing.
            this.InputBox.SelectAll();
        }

        private SimpleInputDialog(SimpleInputDialogViewModel viewModel)
            : base(viewModel)
        {
            this.InitializeComponent();

            this.OkButtonHandler = new DelegateCommand<object>(this.ValidateInputBeforeClosing);

            this._viewModel = viewModel;
            this.InputBox.SelectAll();
        }

        public DelegateCommand<object> OkButtonHandler { get; private set; }

        public static string ShowDialog(Window owner, SimpleInputDialogViewModel viewModel)
        {
            return ShowDialog(owner, viewModel, string.Empty);
        }

        /// <summary>
        /// An empty or null buttonText leaves the button's default caption unchanged.
        /// </summary>
        public static string ShowDialog(Window owner, SimpleInputDialogViewModel viewModel, string buttonText)
        {
            if (owner == null)
            {
                owner = Application.Current.MainWindow;
            }

            SimpleInputDialog simpleInputDialog = new SimpleInputDialog(viewModel, owner);
            if (!string.IsNullOrEmpty(buttonText))
            {
                simpleInputDialog.OkButton.Content = buttonText;
            }

            // ShowDialog blocks until the window closes. DialogResult is only set to true by a
            // successful validation, so any other way of closing gives null.
            bool? result = simpleInputDialog.ShowDialog();

            if (result == true)
            {
                return viewModel.Input;
            }

            return null;
        }

        public void ValidateInputBeforeClosing(object obj)
        {
            if (this.InputBox.ValidateInput())
            {
                this.DialogResult = true;
                this.Close();
            }
            else
            {
                this.ErrorText.Visibility = Visibility.Visible;
                // The handler stays attached only while the input is invalid, so the error text
                // follows live edits without checking on every keystroke once the text is valid
                // again.
                this.InputBox.TextChanged += this.InputBox_TextChanged;
            }
        }

        private void InputBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.InputBox.ValidateInput())
            {
                this.ErrorText.Visibility = Visibility.Collapsed;
                this.InputBox.TextChanged -= this.InputBox_TextChanged;
            }
        }

        private void InputBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.ValidateInputBeforeClosing(null);
                // Marking Return handled stops it from also being processed elsewhere after the
                // dialog may already be closing.
                e.Handled = true;
            }
        }
    }
}
