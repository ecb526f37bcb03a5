using System;
using System.Windows;
using System.Windows.Controls;

namespace Sollavo.Runtime.Controls.Datagrid
{
    /// <summary>
    /// The toolbar over a detail or user list grid. It works on the DataGridToolbarViewModel in its
    /// data context and tells the grid's host what it needs: the rows are about to change and
    /// have changed, the find text changed, the new row should be scrolled into view, and
    /// importing or exporting was asked for (the host knows the form and the window).
    /// </summary>
    public partial class DataGridToolbarControl : UserControl
    {
        public DataGridToolbarControl()
        {
            InitializeComponent();
        }

        public event EventHandler ScrollIntoViewRequestedEvent = delegate { };
        public event EventHandler ImportRequestedEvent = delegate { };
        public event EventHandler ExportRequestedEvent = delegate { };
        public event EventHandler OnCollectionChanging = delegate { };
        public event EventHandler OnCollectionChanged = delegate { };
        public event EventHandler OnFindFilterChanged = delegate { };

        private DataGridToolbarViewModel ViewModel => DataContext as DataGridToolbarViewModel;

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = ViewModel;
            if (viewModel == null)
                return;

            OnCollectionChanging(this, EventArgs.Empty);
            viewModel.AddRow();
            // The new row is the last one: it becomes current so the grid can show it.
            viewModel.DataRowsCollection?.MoveCurrentToLast();
            viewModel.UpdateRowOfDescriptor();
            OnCollectionChanged(this, EventArgs.Empty);
            ScrollIntoViewRequestedEvent(this, EventArgs.Empty);
        }

        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = ViewModel;
            if (viewModel == null)
                return;

            OnCollectionChanging(this, EventArgs.Empty);
            viewModel.DeleteRow();
            OnCollectionChanged(this, EventArgs.Empty);
        }

        private void ApplySortButton_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = ViewModel;
            if (viewModel == null)
                return;

            OnCollectionChanging(this, EventArgs.Empty);
            viewModel.ApplySortToData();
            OnCollectionChanged(this, EventArgs.Empty);
        }

        private void FindTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var viewModel = ViewModel;
            if (viewModel == null)
                return;

            viewModel.Filter(tbFind.Text);
            viewModel.UpdateRowOfDescriptor();
            OnFindFilterChanged(this, EventArgs.Empty);
        }

        private void ImportButton_Click(object sender, RoutedEventArgs e)
        {
            ImportRequestedEvent(this, EventArgs.Empty);
        }

        private void ExportButton_Click(object sender, RoutedEventArgs e)
        {
            ExportRequestedEvent(this, EventArgs.Empty);
        }
    }
}
