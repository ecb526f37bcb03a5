/*
 * Code-behind for a four-box activation code dialog that drives an ActivationViewModel: it
 * initializes the view model, binds to it and listens for its accepted and close events. Typing
 * and pasting are limited to digits. Focus moves forward when a box fills and back when it
 * empties, and each edit asks the view model whether all parts are complete so it can validate.
 * Enter saves once a code has been accepted, and the resulting close event ends the dialog with a
 * true result.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Sollavo.Core;
using Sollavo.UI.Wpf.UI;

namespace Sollavo.Taxes.UI
{
    /// <summary>
    ///     Interaction logic for ActivationDialog.xaml
    /// </summary>
    public partial class ActivationDialog : StandardDialog
    {
        #region private fields

        private readonly ActivationViewModel _viewModel;

        #endregion

        #region public properties

        public WindowPositionHelper WindowHelper { get; set; }

        #endregion

        #region ctor

        public ActivationDialog(ActivationViewModel viewModel)
        {
            _viewModel = viewModel;
            // Initialize must run before DataContext is set, because it creates the collection and
            // command that the bindings read.
            _viewModel.Initialize();
            _viewModel.ActivationCodeAccepted += ActivationCodeAcceptedHandler;
            _viewModel.CloseDialog += CloseDialogHandler;
            DataContext = _viewModel;
            InitializeComponent();
            Loaded += ActivationDialog_Loaded;
            // CodeBox1 exists only after InitializeComponent, so focusing it comes last.
            CodeBox1.Focus();
        }

        #endregion

        #region event handlers

        protected void ActivationDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Placement is skipped entirely unless a caller has set WindowHelper.
            if (WindowHelper == null)
                return;

            var currentProcess = System.Diagnostics.Process.GetCurrentProcess();

            var setting = WindowSettings.SettingsRepository.Get(GetType().FullName);

            // With a saved, non-empty location and a visible window, the process's main window is
            // shown and brought forward. Otherwise this dialog is centred on the primary screen
            // and the main window is switched to.
            if (setting.HasValue && setting.Value.Location != Rect.Empty && WindowHelper.IsWindowVisible(this))
            {
                WindowPositionHelper.ShowWindow(currentProcess.MainWindowHandle, 0x0009);
                WindowPositionHelper.SetForegroundWindow(currentProcess.MainWindowHandle);
            }
            else
            {
                WindowPositionHelper.ForceWindowToPrimaryScreenCenter(this);
                WindowPositionHelper.SwitchToThisWindow(currentProcess.MainWindowHandle, true);
            }
        }

        protected new void ActivationCodeAcceptedHandler(object sender, System.EventArgs args)
        {
            CodeBox1.Focus();
        }

        protected new void CloseDialogHandler(object sender, System.EventArgs args)
        {
            DialogResult = true;
            Close();
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Once all four parts hold five characters, the view model has already run validation,
            // so focus is left alone.
            if (_viewModel.CheckForCompletedCode())
                return;

            var box = sender as TextBox;
            if (box == null)
                return;

            // Advances only when the box is full and the caret sits at its end, and only from the
            // focused box, so changes in boxes without focus never move it. CodeBox4 has no next
            // box.
            if (box.Text.Length == 5 && box.CaretIndex == 5)
            {
                switch (box.Name)
                {
                    case "CodeBox1":
                        if (CodeBox1.IsFocused) CodeBox2.Focus();
                        break;
                    case "CodeBox2":
                        if (CodeBox2.IsFocused) CodeBox3.Focus();
                        break;
                    case "CodeBox3":
                        if (CodeBox3.IsFocused) CodeBox4.Focus();
                        break;
                }
            }

            // An emptied box hands focus back to the box before it; CodeBox1 has no earlier box.
            if (box.Text.Length == 0)
            {
                switch (box.Name)
                {
                    case "CodeBox2":
                        if (CodeBox2.IsFocused) CodeBox1.Focus();
                        break;
                    case "CodeBox3":
                        if (CodeBox3.IsFocused) CodeBox2.Focus();
                        break;
                    case "CodeBox4":
                        if (CodeBox4.IsFocused) CodeBox3.Focus();
                        break;
                }
            }
        }

        /// <summary>
        /// Requires one or more digits, so an empty string fails. The regex runs with the shared
        /// timeout from Constants.
        /// </summary>
        static bool IsNumericInput(string text)
        {
            var regex = new Regex("^[0-9]+$", RegexOptions.None, Constants.RegexTimeout);
            return regex.IsMatch(text);
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !IsNumericInput(e.Text);
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space is stopped here at key level, in addition to the digit filter on text input.
            if (e.Key == Key.Space)
                e.Handled = true;

            // Enter never reaches the box, and it saves only if a code has been accepted in this
            // session.
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                if (_viewModel.CanActivateCodes())
                    _viewModel.ActivateCodes();
            }
        }

        void TextBox_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                // A pasted string with anything other than digits, such as "12345-67890", is
                // refused whole, and non-text data is refused as well.
                string text = (string)e.DataObject.GetData(typeof(string));
                if (!IsNumericInput(text))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }

        #endregion

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Unsubscribing stops the view model's delegates from holding this closed dialog and
            // calling into it.
            base.OnClosing(e);
            _viewModel.ActivationCodeAccepted -= ActivationCodeAcceptedHandler;
            _viewModel.CloseDialog -= CloseDialogHandler;
        }

        #region event handlers

        private void Button_Click(object sender, RoutedEventArgs e)
        {

        }

        private void CodeBox3_OnGotFocus(object sender, RoutedEventArgs e)
        {
        }
        #endregion
    }
}
