/*
 * Code-behind for a print dialog bound to a PrintDialogViewModel. The Print button tells the view
 * model to start printing and then closes the window. The focus handlers keep the copies list's
 * selection in step with keyboard focus.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Sollavo.IntelliForms.Printing.ViewModels;
using Sollavo.Runtime.Windows;

namespace Sollavo.IntelliForms.Printing.UI
{
    public partial class PrintDialog : Window
    {
        /// <summary>
        /// Returns null whenever DataContext is not a PrintDialogViewModel, including after the
        /// window has closed.
        /// </summary>
        public PrintDialogViewModel ViewModel => DataContext as PrintDialogViewModel;

        public PrintDialog(PrintDialogViewModel viewModel)
        {
            Owner = WindowExtensions.GetCurrentActiveWindow(Application.Current);
            DataContext = viewModel;
            // Clearing DataContext on close drops the bindings to the view model, so ViewModel is
            // null from then on.
            Closed += (s, e) => DataContext = null;

            InitializeComponent();
        }

        private void PrintButtonClick(object sender, RoutedEventArgs e)
        {
            ViewModel.StartPrinting();
            // Printing is started before Close, while DataContext still holds the view model.
            Close();
        }

        private void ListPrintingCopiesGotFocus(object sender, RoutedEventArgs e)
        {
            var item = sender as ListBoxItem;
            // Focusing a list item also selects it, so tabbing into the list moves the selection
            // too.
            if (item != null && item.IsSelected == false)
                item.IsSelected = true;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            if (Owner != null)
            {
                // The owner's icon is used only when the dialog has none of its own.
                if (Icon == null) Icon = Owner.Icon;
            }

            if (ListPrintingCopies.IsFocused && ListPrintingCopies.SelectedItem != null)
            {
                // Keyboard focus moves from the list itself to the container of the selected item.
                var selectedItem = (TabItem)ListPrintingCopies.ItemContainerGenerator.ContainerFromItem(ListPrintingCopies.SelectedItem);
                Keyboard.Focus(selectedItem);
            }
        }
    }
}
