/*
 * Window for printing packets. Its buttons call the bound IPrintViewModel to print, preview or
 * cancel. It takes its owner and icon from the currently active window and clears its binding when
 * closed. The preview opens a modal PrintPreviewDialog over a temporary preview view model that is
 * disposed when that dialog closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.Runtime.Printing.ViewModels;
using Sollavo.Runtime.Windows;
using Sollavo.Runtime.Printing.Utils;

namespace Sollavo.Runtime.Printing.UI
{
    public partial class PrintPacketDialog : Window
    {
        /// <summary>
        /// Returns null if DataContext is not an IPrintViewModel, including after the window has
        /// closed and its DataContext was cleared.
        /// </summary>
        public IPrintViewModel ViewModel
        {
            get
            {
                return DataContext as IPrintViewModel;
            }
        }

        public PrintPacketDialog(IPrintViewModel viewModel)
        {
            // The owner is set before anything else so that WindowLoaded can copy the owner's
            // icon.
            Owner = WindowExtensions.GetCurrentActiveWindow(Application.Current);
            DataContext = viewModel;
            Closed += (s, e) =>
                      {
                          DataContext = null;
                      };
            InitializeComponent();
        }

        private void ShowPrintPreviewClick(object sender, RoutedEventArgs e)
        {
            // The usage metric wraps the whole preview action, from building the document to
            // closing the preview window.
            using (new MenuUsageMetric("Toolbar - Print Preview", "Print Manager"))
            {
                Mouse.OverrideCursor = Cursors.Wait;
                try
                {
                    // Disposal happens only after ShowDialog returns, so the preview view model
                    // stays alive for as long as the modal preview is open.
                    using (var viewModel = new PrintPreviewViewModel { PreviewForms = ViewModel.GetPreviewDocument(), CloseAfterPrinting = true })
                    {
                        var w = new PrintPreviewDialog { ViewModel = viewModel, Owner = this };
                        w.OnPrintPreview += (s, eventArgs) =>
                                            {
                                                ViewModel.StartPrintPreviewDocument();
                                            };
                        // The wait cursor is cleared before the modal dialog opens so the user
                        // gets a normal pointer in it; the finally block still resets it if
                        // building the preview throws.
                        Mouse.OverrideCursor = null;
                        w.ShowDialog();
                    }
                }
                finally
                {
                    Mouse.OverrideCursor = null;
                }
            }
        }

        private void PrintButtonClick(object sender, RoutedEventArgs e)
        {
            // The dialog closes only when the view model asks for it; otherwise it stays open
            // after printing starts.
            ViewModel.StartPrinting();

            if (ViewModel.AutomaticallyCloseDialogOnPrint)
            {
                Close();
            }
        }

        private async void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            // The window closes only after the cancel request has finished.
            await ViewModel.RequestCancel();

            Close();
        }

        private void ListPrintingCopiesGotFocus(object sender, RoutedEventArgs e)
        {
            var item = sender as ListBoxItem;

            // Selecting the item when it gets focus keeps the list's selection in step with
            // keyboard focus.
            if (item != null)
            {
                if (!item.IsSelected)
                {
                    item.IsSelected = true;
                }
            }
        }

        void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // A window that has no icon of its own takes its owner's icon.
            if (Owner != null && Icon == null)
            {
                Icon = Owner.Icon;
            }

            if (ListPrintingCopies.IsFocused && ListPrintingCopies.SelectedItem != null)
            {
                // Moves keyboard focus from the list to the container of its selected item.
                var tabItem = (TabItem)ListPrintingCopies.ItemContainerGenerator.ContainerFromItem(ListPrintingCopies.SelectedItem);
                Keyboard.Focus(tabItem);
            }
        }

        private void CommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The bound command is always enabled.
            e.CanExecute = true;
        }
    }
}
