/*
 * Shows a print preview window whose bindings resolve against the window itself, while the preview
 * view model sits on Previewer. Ctrl+P and PrintCommand raise OnPrintPreview. Typed page numbers
 * pass through PreviewGoToPageInput, which sets _isUserInputFlag. CurrentPageTxtBoxTextChanged
 * then clamps the number and navigates only when that flag is set, so programmatic text changes
 * never move the preview.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Prism.Commands;
using Sollavo.Runtime.Printing.ViewModels;

namespace Sollavo.Runtime.Printing.UI
{
    public partial class PrintPreviewDialog
    {
        /// <summary>
        /// Set on accepted typed input and cleared at the end of every TextChanged, so it covers a
        /// single text change.
        /// </summary>
        private bool _isUserInputFlag;

        public ICommand PrintCommand { get; private set; }


        #region Constructors

        public PrintPreviewDialog()
        {
            InitializeComponent();
            DataContext = this;
            // Space is swallowed at key-down so it never reaches the page box.
            CurrentPageTxtBox.PreviewKeyDown += (d, e) => { if (e.Key == Key.Space) e.Handled = true; };
            CurrentPageTxtBox.PreviewTextInput += PreviewGoToPageInput;
            CurrentPageTxtBox.TextChanged += CurrentPageTxtBoxTextChanged;
            CurrentPageTxtBox.GotFocus += (s, e) => CurrentPageTxtBox.SelectAll();
            CurrentPageTxtBox.MouseDown += (s, e) => CurrentPageTxtBox.SelectAll();

            PrintCommand = new DelegateCommand<object>(o =>
            {
                // When CloseAfterPrinting is set, the window closes before subscribers are
                // notified.
                if (ViewModel.CloseAfterPrinting)
                {
                    this.Close();
                }
                OnPrintPreviewEvent(EventArgs.Empty);
            });

            this.InputBindings.Add(new KeyBinding(this.PrintCommand, Key.P, ModifierKeys.Control));
            Loaded += (s, e) =>
            {
                if (this.Owner == null)
                {
                    return;
                }
                // An icon that is already set is kept; without an owner, nothing changes.
                if (this.Icon == null)
                {
                    this.Icon = this.Owner.Icon;
                }
            };
        }

        #endregion //Constructors

        public PrintPreviewViewModel ViewModel
        {
            // Yields null when Previewer's DataContext is not a PrintPreviewViewModel.
            get { return Previewer.DataContext as PrintPreviewViewModel; }
            set { Previewer.DataContext = value; }
        }

        public event EventHandler OnPrintPreview;
        public void OnPrintPreviewEvent(EventArgs e)
        {
            if (OnPrintPreview != null)
                OnPrintPreview(this, e);
        }


        #region Methods

        private void PreviewGoToPageInput(object sender, TextCompositionEventArgs e)
        {
            if (!ValidateInput(e.Text))
            {
                e.Handled = true;
                return;
            }

            _isUserInputFlag = true;
        }

        private void CurrentPageTxtBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            if (!ValidateInput(CurrentPageTxtBox.Text))
            {
                e.Handled = true;
                _isUserInputFlag = false;
                return;
            }

            var currentPage = 0;
            int.TryParse(CurrentPageTxtBox.Text, out currentPage);

            // Only the navigation target is clamped, not the displayed text: with 5 pages, "9"
            // goes to page 5 and "0" to page 1.
            if (currentPage < 1)
            {
                currentPage = 1;
            }
            else if (currentPage > Previewer.PageCount)
            {
                currentPage = Previewer.PageCount;
            }

            if (_isUserInputFlag)
            {
                Previewer.GoToPage(currentPage);
            }

            _isUserInputFlag = false;
        }

        private bool ValidateInput(string value)
        {
            var val = 0;
            // Text that is empty or not an integer fails, so single typed characters other than
            // digits are rejected.
            if (!int.TryParse(value, out val) || value == " ")
            {
                return false;
            }

            return true;
        }

        #endregion //Methods
    }
}
