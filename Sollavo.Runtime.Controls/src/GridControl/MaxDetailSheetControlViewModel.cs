using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Sollavo.Runtime.Controls.Datagrid;
using Sollavo.Runtime.UI.ViewModel.Sheet;

namespace Sollavo.Runtime.Controls.GridControl
{
    /// <summary>
    /// The model of a detail sheet control: one DetailDataGridViewModel for each detail table that
    /// the sheet's resolver finds on the sheet. Auto-calculation and the customize-masters mode are
    /// set here for every grid at once; Update recalculates once and shows the new rows.
    /// </summary>
    public class MaxDetailSheetControlViewModel : INotifyPropertyChanged, IDisposable
    {
        private bool _disableAutoCalculation;
        private bool _isInCusomizeMastersMode;
        private bool _disposed;

        public MaxDetailSheetControlViewModel(IDetailSheetResolver resolver, SheetViewModel sheetViewModel)
        {
            Resolver = resolver;
            Items = resolver.GetDetails(sheetViewModel)
                // A table over a value that is no array has no rows to show (Data is null).
                .Where(table => table != null && table.Data != null)
                .Select(table => new DetailDataGridViewModel(table) { SheetViewModel = sheetViewModel })
                .ToList();
        }

        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        /// <summary>
        /// The resolver the detail tables came from; it decides whether another sheet can be shown
        /// by these grids (CanReplaceFullDetail).
        /// </summary>
        public IDetailSheetResolver Resolver { get; private set; }

        public List<DetailDataGridViewModel> Items { get; private set; }

        /// <summary>
        /// While set, row changes in the grids do not recalculate; clearing it is the moment to
        /// call Update.
        /// </summary>
        public bool DisableAutoCalculation
        {
            get { return _disableAutoCalculation; }
            set
            {
                if (_disableAutoCalculation == value)
                    return;
                _disableAutoCalculation = value;
                Items.ForEach(item => item.DisableAutoCalculation = value);
                OnPropertyChanged("DisableAutoCalculation");
            }
        }

        public bool IsInCusomizeMastersMode
        {
            get { return _isInCusomizeMastersMode; }
            set
            {
                _isInCusomizeMastersMode = value;
                Items.ForEach(item => item.IsInCusomizeMastersMode = value);
                OnPropertyChanged("IsInCusomizeMastersMode");
            }
        }

        /// <summary>
        /// Recalculates the formset once (the grids share it) and rebuilds every grid's rows.
        /// </summary>
        public void Update()
        {
            var first = Items.FirstOrDefault(item => item.SheetViewModel != null);
            if (first != null)
                first.Recalculate();

            foreach (var item in Items)
            {
                item.RefreshItems();
                item.UpdateRowOfDescriptor();
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public void Dispose()
        {
            if (_disposed)
                return;
            _disposed = true;

            foreach (var item in Items)
            {
                var table = item.Table;
                item.Dispose();
                if (table != null)
                    table.Dispose();
            }
            Items.Clear();
        }
    }
}
