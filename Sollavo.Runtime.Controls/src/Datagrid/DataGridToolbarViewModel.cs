using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;
using System.Windows.Data;
using System.Windows.Media;
using Sollavo.Core.Layout;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Tables;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UI.Views.Controls;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Controls.Datagrid
{
    /// <summary>
    /// Base of the grid view models that a DataGridToolbarControl drives: it holds the detail table
    /// and its row view, adds, deletes, sorts and filters rows, and passes the cell operations of
    /// IDataGridCellModel on to the cell model its subclass makes (GetCellModel).
    /// </summary>
    public abstract class DataGridToolbarViewModel : IDataGridCellModel, INotifyPropertyChanged, IDisposable
    {
        private ICollectionView _dataRowsCollection;
        private IDataGridCellModel _cellModel;
        private bool _disableAutoCalculation;
        private bool _canApplySort;
        private string _rowOfDescriptor;
        private SortDescription? _currentSort;

        protected DataGridToolbarViewModel(IDetailTable table)
        {
            Table = table;
        }

        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public IDetailTable Table { get; private set; }

        public ICollectionView DataRowsCollection
        {
            get { return _dataRowsCollection; }
            set
            {
                _dataRowsCollection = value;
                NotifyPropertyChanged(nameof(DataRowsCollection));
            }
        }

        public bool DisableAutoCalculation
        {
            get { return _disableAutoCalculation; }
            set
            {
                _disableAutoCalculation = value;
                NotifyPropertyChanged(nameof(DisableAutoCalculation));
                NotifyPropertyChanged(nameof(ShowDisableAutoCalculation));
            }
        }

        public virtual bool ShowDisableAutoCalculation => false;

        /// <summary>
        /// True while a sort made in the grid can be written back to the data (ApplySortToData).
        /// </summary>
        public bool CanApplySort
        {
            get { return _canApplySort; }
            set
            {
                _canApplySort = value;
                NotifyPropertyChanged(nameof(CanApplySort));
            }
        }

        public bool UseAllCaps { get; set; }

        public virtual bool CanUpdateCellMetadata => true;

        /// <summary>
        /// The toolbar's row text, e.g. "3 of 10": the current row of the view and the row count.
        /// </summary>
        public string RowOfDescriptor
        {
            get { return _rowOfDescriptor; }
            private set
            {
                _rowOfDescriptor = value;
                NotifyPropertyChanged(nameof(RowOfDescriptor));
            }
        }

        internal abstract IDataGridCellModel GetCellModel();

        private IDataGridCellModel CellModel => _cellModel ?? (_cellModel = GetCellModel());

        #region rows

        public abstract void AddRow(int numRows = 1);

        public abstract void DeleteRow();

        public abstract int GetRowCount();

        public abstract void Filter(string text);

        public virtual void ApplySortToData()
        {
        }

        public virtual void UpdateRowOfDescriptor()
        {
            var position = DataRowsCollection == null ? -1 : DataRowsCollection.CurrentPosition;
            var count = GetRowCount();
            RowOfDescriptor = string.Format("{0} of {1}", position < 0 || position >= count ? 0 : position + 1, count);
        }

        /// <summary>
        /// Adds the rows through the table and rebuilds the view so the grid shows them.
        /// </summary>
        protected void AddRow(Func<int, bool> add, int numRows)
        {
            if (!add(numRows))
                return;

            RefreshRows();
        }

        /// <summary>
        /// Deletes the row when the grid allows it (CanDeleteRowInternal) and rebuilds the view.
        /// </summary>
        protected void DeleteRow(object row, Func<object, bool> delete)
        {
            if (row == null || !CanDeleteRowInternal(row))
                return;

            if (!delete(row))
                return;

            RefreshRows();
        }

        protected virtual bool CanDeleteRowInternal(object row)
        {
            return row != null;
        }

        private void RefreshRows()
        {
            if (!DisableAutoCalculation)
                Recalculate();
            Table.Data.Refresh();
            DataRowsCollection = Table.Data.DataView;
            UpdateRowOfDescriptor();
        }

        /// <summary>
        /// Sorts the view on the column: ascending first, then the other way on each further call
        /// for the same column. Returns the direction and whether the view took the sort.
        /// </summary>
        protected Tuple<ListSortDirection, bool> SortGrid(string columnName, Func<SortDescription, IComparer> getComparer)
        {
            var direction = ListSortDirection.Ascending;
            if (_currentSort.HasValue && _currentSort.Value.PropertyName == columnName && _currentSort.Value.Direction == ListSortDirection.Ascending)
                direction = ListSortDirection.Descending;

            var sortDescription = new SortDescription(columnName, direction);
            var view = DataRowsCollection as ListCollectionView;
            if (view == null)
                return Tuple.Create(direction, false);

            view.CustomSort = getComparer(sortDescription);
            _currentSort = sortDescription;
            UpdateRowOfDescriptor();
            return Tuple.Create(direction, true);
        }

        /// <summary>
        /// Writes the grid's last sort into the table's array on the sheet's active form.
        /// </summary>
        protected void ApplySortToData(SheetViewModel sheetViewModel, Func<ITable, SortDescription, bool> applySort)
        {
            if (!_currentSort.HasValue || sheetViewModel == null || sheetViewModel.ActiveForm == null || Table.ArrayTable == null)
                return;

            var table = sheetViewModel.ActiveForm.GetTable(Table.ArrayTable.GetArrayName());
            if (table == null)
                return;

            if (applySort(table, _currentSort.Value))
            {
                _currentSort = null;
                Recalculate();
            }
        }

        #endregion

        #region active cell

        /// <summary>
        /// The grid keeps no active cell of its own (the sheet's cell model holds it), so there is
        /// nothing to reset.
        /// </summary>
        public void ResetActiveCellPosition()
        {
        }

        #endregion

        #region IDataGridCellModel

        public ViewPosId CurrentPos => CellModel.CurrentPos;

        public double ActiveCellEditorFontSize => CellModel.ActiveCellEditorFontSize;

        public Brush ActiveCellEditorBackground => CellModel.ActiveCellEditorBackground;

        public string ActiveCellEditorFontFamily => CellModel.ActiveCellEditorFontFamily;

        public bool LockEditUpdates
        {
            get { return CellModel.LockEditUpdates; }
            set { CellModel.LockEditUpdates = value; }
        }

        public IEditControlView ActiveEditControl => CellModel.ActiveEditControl;

        public bool BeginEdit(bool useFormulaBar) => CellModel.BeginEdit(useFormulaBar);

        public void ResetEditsOccured() => CellModel.ResetEditsOccured();

        public void CancelEdit() => CellModel.CancelEdit();

        public bool CommitEdit() => CellModel.CommitEdit();

        public void Recalculate() => CellModel.Recalculate();

        public IDisposable BatchUpdate(Func<bool> updateCondition) => CellModel.BatchUpdate(updateCondition);

        /// <summary>
        /// The grid's row is the record the sheet shows, so a row moves the sheet's record number
        /// before the cell becomes active.
        /// </summary>
        public bool SetActiveCellView(ViewPosId sheetElement, int row = -1, int col = -1)
        {
            if (row > 0)
                CellModel.SetRecordNumber(row);
            return CellModel.SetActiveCellView(sheetElement, row, col);
        }

        public void SetActiveModelCellValue(RuntimeValue value) => CellModel.SetActiveModelCellValue(value);

        public RuntimeValue GetActiveModelCellValue() => CellModel.GetActiveModelCellValue();

        public void UpdateCellMetadata(int row, int col, bool isInvalid, bool isOverridden) => CellModel.UpdateCellMetadata(row, col, isInvalid, isOverridden);

        public bool IsCellInvalid(int row, int col) => CellModel.IsCellInvalid(row, col);

        public bool IsCurrentCellEstimated() => CellModel.IsCurrentCellEstimated();

        public bool IsCellEstimated(int index, int col) => CellModel.IsCellEstimated(index, col);

        public bool ToggleCellAsEstimated(int index, int col) => CellModel.ToggleCellAsEstimated(index, col);

        public bool ToggleCurrentCellAsEstimated() => CellModel.ToggleCurrentCellAsEstimated();

        public bool IsCellCustomized(int index, int col) => CellModel.IsCellCustomized(index, col);

        public void SetIsCustomized(int index, int col, bool value) => CellModel.SetIsCustomized(index, col, value);

        public void SetRecordNumber(int recordNumber) => CellModel.SetRecordNumber(recordNumber);

        public IObservable<IDataGridCellModel> RecordNumberChanged => CellModel.RecordNumberChanged.Select(_ => (IDataGridCellModel)this);

        public IForm ActiveForm => CellModel.ActiveForm;

        public IUniformId UniformId => CellModel.UniformId;

        #endregion

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && _cellModel is IDisposable disposable)
            {
                disposable.Dispose();
                _cellModel = null;
            }
        }
    }
}
