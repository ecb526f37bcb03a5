/*
 * Backs a dialog that maps the columns of a grid of imported text rows to the columns of an import
 * definition and sends the selected rows to an import provider. The constructor builds ColumnList
 * from a placeholder, the Text of each definition column and an omit choice, and Comparer orders
 * header strings by their position in that list. Row selection is tracked on the ArrayResult items
 * through SelectedItem, the toggle command, SetAllRows and UpdateAllRowsChecked, which raises
 * UpdateCheckAllCheckBox when the all-selected state changes. Running ImportCommand raises
 * SelectedColummn to collect the chosen header for each grid column. It then builds the column map
 * and row data and passes them to the provider with the append or replace choice. Last, it raises
 * NeedProgressViewModel and starts the provider's Apply with that view model's progress and token.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Prism.Commands;
using Sollavo.Core;
using Sollavo.Core.Model;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.UI.Wpf.UI.Progress;

namespace Sollavo.Runtime.Controls.Imports.DataGridImport.ViewModels
{

    public class ImportDataGridDataViewModel : ViewModelBase
    {
        private readonly IFormset _formset;
        /// <summary>
        /// Supplies the target columns; the Text of each one is both a ColumnList entry and the
        /// string that Import matches the chosen headers against.
        /// </summary>
        private readonly ImportDefinition _definition;
        private readonly IApplyImportDataProvider _applyImportDataProvider;
        /// <summary>
        /// True selects Append and false selects Replace when Import builds the operation; the
        /// constructor sets it to true.
        /// </summary>
        private bool _isAppendingChecked;
        private string _importPath;
        private string _title;
        private ConditionalSelectable<List<string>> _selectedItem;
        public ObservableCollection<string> ColumnList;
        public ObservableCollection<ObservableCollection<string>> DynamicComboBoxList;
        public ObservableCollection<string> SelectedColumnHeaders;
        private ObservableCollection<ConditionalSelectable<List<string>>> _arrayResult;
        /// <summary>
        /// Backing flags for the enable-state properties; AtLeastRowAndDropDownSelected is
        /// recomputed from the other two on each read.
        /// </summary>
        private bool _atLeastOneRowSelected;
        private bool _atLeastOneDropDownSelected;
        private bool _atLeastRowAndDropDownSelected;

        public ImportDataGridDataViewModel(IFormset formset, ImportDefinition definitions, IApplyImportDataProvider applyImportDataProvider, string title)
        {
            _title = title;
            _formset = formset;
            _definition = definitions;
            _applyImportDataProvider = applyImportDataProvider;
            ImportCommand = new DelegateCommand<object>(Import);

            IsAppendingChecked = true;//Sets radio button as append by default

            ColumnList = new ObservableCollection<string>();

            // Entry 0 is the placeholder, so a header left on it matches no definition column in
            // Import unless one has the same Text.
            ColumnList.Add("--Please Select--");

            foreach (ImportColumn importColumn in _definition.Columns)
            {
                ColumnList.Add(importColumn.Text);
            }

            // Built before the omit entry is added, but the comparer holds this same list, so that
            // entry is also ranked, after all definition columns.
            Comparer = new StaticListComparer<string>(ColumnList);

            ColumnList.Add("Omit this column");

            DynamicComboBoxList = new ObservableCollection<ObservableCollection<string>>();

            // CanToggleSelectedItemIsMarked enables the command only while a row is selected; the
            // SelectedItem setter calls RaiseCanExecuteChanged so this is re-evaluated.
            ToggleSelectedItemIsMarkedCommand = new DelegateCommand<object>(ToggleSelectedItemIsMarked, CanToggleSelectedItemIsMarked);
        }//End of constructor

        public IComparer Comparer { get; private set; }

        /// <summary>
        /// The delegate command to import.
        /// </summary>
        public DelegateCommand<object> ImportCommand { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is appending checked.
        /// </summary>
        /// <value><c>true</c> if this instance is appending checked; otherwise, <c>false</c>.</value>
        public bool IsAppendingChecked
        {
            get => _isAppendingChecked;
            set
            {
                _isAppendingChecked = value;
                this.Notify(base.PropertyChangedEvent, this, "IsAppendingChecked");
            }
        }

        /// <summary>
        /// Gets or sets the import path.
        /// </summary>
        /// <value>The import path.</value>
        public string ImportPath
        {
            get => _importPath;
            set
            {
                _importPath = value;
                OnPropertyChanged("ImportPath");
            }
        }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        /// <summary>
        /// Command to set selected item to marked or unmarked.
        /// </summary>
        public DelegateCommand<object> ToggleSelectedItemIsMarkedCommand { get; private set; }
        /// <summary>
        /// The item that was selected. Used for check-all.
        /// </summary>
        public ConditionalSelectable<List<string>> SelectedItem
        {
            get => _selectedItem;
            set
            {
                _selectedItem = value;
                ToggleSelectedItemIsMarkedCommand.RaiseCanExecuteChanged();
                this.Notify(base.PropertyChangedEvent, this, "SelectedItem");
                // Raises a change notice for AtLeastOneRowSelected without changing its value;
                // that flag changes only through its own setter.
                this.Notify(base.PropertyChangedEvent, this, "AtLeastOneRowSelected");
            }
        }

        /// <summary>
        /// Sets Selected item to marked or unmarked
        /// </summary>
        /// <param name="unused"></param>
        private void ToggleSelectedItemIsMarked(object unused)
        {
            // A row whose CanSelect is false cannot be toggled, and the command then does nothing.
            if (this.SelectedItem.CanSelect)
            {
                this.SelectedItem.IsSelected = !this.SelectedItem.IsSelected;
            }
        }
        private bool CanToggleSelectedItemIsMarked(object unused)
        {
            return this.SelectedItem != null;
        }
        /// <summary>
        /// Items to be resulting sortable detail table. SortableDetailTable View has binding declared in DetailTableViewProperties and is implemented in GenericPageTemplate. 
        /// </summary>
        public ObservableCollection<ConditionalSelectable<List<string>>> ArrayResult
        {
            get => _arrayResult;
            set
            {
                _arrayResult = value;
                OnPropertyChanged("ArrayResult");
            }
        }

        public bool AtLeastOneRowSelected
        {
            get => _atLeastOneRowSelected;
            set
            {
                // Ignores unchanged values, so the combined property is re-notified only on a real
                // change; AtLeastOneDropDownSelected has no such check and notifies on every set.
                if (_atLeastOneRowSelected == value) return;
                _atLeastOneRowSelected = value;
                OnPropertyChanged("AtLeastOneRowSelected");
                OnPropertyChanged("AtLeastRowAndDropDownSelected");
            }
        }
        public bool AtLeastOneDropDownSelected
        {
            get => _atLeastOneDropDownSelected;
            set
            {
                _atLeastOneDropDownSelected = value;
                OnPropertyChanged("AtLeastOneDropDownSelected");
                OnPropertyChanged("AtLeastRowAndDropDownSelected");
            }
        }
        public bool AtLeastRowAndDropDownSelected
        {
            get
            {
                // Recomputed on every read, so a value given to the setter lasts only until the
                // next read; the setter's notice makes bindings fetch the recomputed value.
                _atLeastRowAndDropDownSelected = AtLeastOneRowSelected && AtLeastOneDropDownSelected;
                return _atLeastRowAndDropDownSelected;
            }
            set
            {
                _atLeastRowAndDropDownSelected = value;
                OnPropertyChanged("AtLeastRowAndDropDownSelected");
            }
        }

        public bool AllRowsChecked { get; private set; }
        public event EventHandler<EventArgs<bool>> UpdateCheckAllCheckBox;
        public void UpdateAllRowsChecked(object sender, IsSelectedChangedEventArgs isSelectedChangedEventArgs)
        {
            // All rows count as checked when none is unselected, so an empty ArrayResult gives
            // true; ArrayResult must already be set when this runs.
            bool newAllRowsChecked = !ArrayResult.Any(r => !r.IsSelected);
            // The event is raised only when the state flips, so the check-all box is not rewritten
            // on every row change that keeps the same result.
            if (newAllRowsChecked == AllRowsChecked) return;
            AllRowsChecked = newAllRowsChecked;
            if (UpdateCheckAllCheckBox != null)
            {
                UpdateCheckAllCheckBox(this, new EventArgs<bool>(newAllRowsChecked));
            }
        }

        public void SetAllRows(bool value)
        {
            // Unlike ToggleSelectedItemIsMarked, this sets IsSelected without checking CanSelect.
            ArrayResult.ForEach(row => row.IsSelected = value);
        }

        /// <summary>
        /// Fires the selected column.
        /// </summary>
        /// <returns></returns>
        private CancelEventArgs<ObservableCollection<string>> FireSelectedColumn()
        {
            // Import reads Item after the event and takes the position of each string as the
            // 1-based source column index, so handlers must add one header per grid column in
            // column order.
            CancelEventArgs<ObservableCollection<string>> args = new CancelEventArgs<ObservableCollection<string>>
            {
                Item = new ObservableCollection<string>()
            };

            SelectedColummn.RaiseEvent(this, args);
            return args;
        }

        /// <summary>
        /// Notifies the need progress view model.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">Expected progress view model (IProgressViewModel<ImportDataEventArgs>>) not assigned.</exception>
        private CancelEventArgs<IProgressViewModel<ImportDataEventArgs>> NotifyNeedProgressViewModel()
        {
            // Handlers supply the progress view model through args.Item and may set Cancel; if no
            // Item is set the method throws, so Import cannot go on without one.
            CancelEventArgs<IProgressViewModel<ImportDataEventArgs>> args = new CancelEventArgs<IProgressViewModel<ImportDataEventArgs>>();
            NeedProgressViewModel.RaiseEvent(this, args);
            if (args.Item == null)
            {
                throw new ArgumentNullException("Expected progress view model (IProgressViewModel<ImportDataEventArgs>>) not assigned.");
            }

            return args;
        }

        /// <summary>
        /// The selected column event handler.
        /// </summary>
        public event EventHandler<CancelEventArgs<ObservableCollection<string>>> SelectedColummn = (a, b) => { };
        /// <summary>
        /// The need progress view model event handler.
        /// </summary>
        public event EventHandler<CancelEventArgs<IProgressViewModel<ImportDataEventArgs>>> NeedProgressViewModel = (a, b) => { };

        /// <summary>
        /// Gets the apply import data provider.
        /// </summary>
        /// <value>The apply import data provider.</value>
        public IApplyImportDataProvider ApplyImportDataProvider => _applyImportDataProvider;

        /// <summary>
        /// Imports the specified object.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void Import(object obj)
        {

            //Counting rows
            Dictionary<int, ImportColumn> columnIndexesToNames = new Dictionary<int, ImportColumn>();
            // Starts at 1 so the keys match ApplyDetailTableImportData, which reads cell Key - 1
            // of each row.
            int columnIndex = 1;

            foreach (string col in FireSelectedColumn().Item)
            {
                // A header such as the placeholder or the omit choice matches no definition
                // column, so its position is skipped but still counted, which keeps later indexes
                // aligned with the row cells; for example, headers Name, Omit this column, Qty
                // give keys 1 and 3. If two definition columns share one Text, Add throws for the
                // repeated key.
                foreach (ImportColumn defCol in _definition.Columns.Where(defCol => defCol.Text == col))
                {
                    columnIndexesToNames.Add(columnIndex, defCol);
                }
                columnIndex++;
            }

            //Create ImportData - as used in the typical import class thus far
            ImportData importData = new ImportData();
            // Only rows with IsSelected become import data; their cell lists are added by
            // reference, not copied.
            importData.AddRange(ArrayResult.Where(r => r.IsSelected).Select(row => row.Item));

            //Operation - Append or Replace
            ApplyArrayDataOperation op = IsAppendingChecked ? ApplyArrayDataOperation.Append : ApplyArrayDataOperation.Replace;

            // With no provider the method returns after building the data, and no progress view
            // model is requested.
            if (_applyImportDataProvider == null) return;

            // The provider receives the operation, rows and map before the progress view model is
            // requested, so they are in place when Apply runs.
            _applyImportDataProvider.SetImportData(op, importData, columnIndexesToNames);
            CancelEventArgs<IProgressViewModel<ImportDataEventArgs>> cancelledArgs = NotifyNeedProgressViewModel();
            // A handler that sets Cancel stops the import here; the provider already holds the
            // data, but Apply is not called.
            if (cancelledArgs.Cancel) return;
            // Count and location are set only when the supplied view model is this detail progress
            // type; other types go straight to Apply.
            ImportDataGridDetailProgressViewModel progress = cancelledArgs.Item as ImportDataGridDetailProgressViewModel;
            if (progress != null)
            {
                progress.SetCount(importData.Count);
                progress.Location = ImportPath;
            }
            // The view model gets progress through its EventProgress, and its Token lets it cancel
            // the run.
            _applyImportDataProvider.Apply(cancelledArgs.Item.EventProgress, cancelledArgs.Item.Token);
        }

        /// <summary>
        /// Ranks items by their index in the given list, which is held by reference, so items added
        /// to the list later are ranked too.
        /// </summary>
        private class StaticListComparer<T> : IComparer<T>, IComparer
        {
            private IList<T> _list;
            internal StaticListComparer(IList<T> list)
            {
                _list = list;
            }

            public int Compare(T x, T y)
            {
                // An item that is not in the list gets index -1 and so sorts before every listed
                // item.
                return _list.IndexOf(x).CompareTo(_list.IndexOf(y));
            }

            /// <summary>
            /// Non-generic form, used through the IComparer property; if either argument is not a
            /// T, the two count as equal and 0 is returned.
            /// </summary>
            public int Compare(object x, object y)
            {
                if ((x is T) && (y is T))
                {
                    return _list.IndexOf((T)x).CompareTo(_list.IndexOf((T)y));
                }
                return 0;
            }
        }
    } //End of class
}
