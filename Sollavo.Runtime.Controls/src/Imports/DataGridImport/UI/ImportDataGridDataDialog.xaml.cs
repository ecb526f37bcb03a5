/*
 * Lets the user load a CSV file into a grid, choose rows to import with a checkbox column, and map
 * each file column to a target column with a combo box in its header. BrowseButtonClick reads the
 * file, drops empty rows, rounds decimal values and builds every grid column in code.
 * DropDownListSelectionChanged removes a target name chosen in one combo box from the other combo
 * boxes' lists, adds it back when it is released, and counts the combo boxes still unmapped. The
 * constructor wires view-model events that collect the chosen names, supply a progress model and
 * sync the select-all checkbox.
 */
using Microsoft.Win32;
using Sollavo.Core.Model;
using Sollavo.UI.Wpf.ExtensionMethods;
using Sollavo.UI.Wpf.UI;
using Sollavo.UI.Wpf.UI.Progress;
using Sollavo.UI.Wpf.UserInput;
using Sollavo.Runtime.Controls.Imports.DataGridImport.ViewModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Key = System.Windows.Input.Key;

namespace Sollavo.Runtime.Controls.Imports.DataGridImport.UI
{
    public partial class ImportDataGridDataDialog : StandardDialog
    {
        /// <summary>
        /// Counts the combo boxes set to the first or last ColumnList entry, which the selection
        /// handler treats as no mapping. It starts at the column count when a file is loaded.
        /// </summary>
        public int NumberOfUnSelectedDropDowns { get; set; }
        private readonly ImportDataGridDataViewModel _viewModel;
        /// <summary>
        /// Index i holds the combo box for data column i, whose Name ends in _i.
        /// </summary>
        private readonly IList<ComboBox> _comboBoxs = new List<ComboBox>();
        private CheckBox _selectAllRowsCheckBox;

        public ImportDataGridDataDialog(ImportDataGridDataViewModel viewModel)
        {
            _viewModel = viewModel;
            DataContext = viewModel;

            InitializeComponent();

            importGrid.InputBindings.Add(new KeyBinding(viewModel.ToggleSelectedItemIsMarkedCommand, Key.Space, 0));
            // Appends each combo box's selection, in column order, to the list the view model
            // supplies. Selections that are not strings are skipped.
            _viewModel.SelectedColummn += (s, e) =>
            {
                foreach (ComboBox c in _comboBoxs)
                {
                    object value = c.SelectedValue;
                    if (value is string)
                    {
                        e.Item.Add(value as string);
                    }
                }
            };

            _viewModel.NeedProgressViewModel += (s, e) =>
            {
                ImportDataGridDetailProgressViewModel progressViewModel = new ImportDataGridDetailProgressViewModel();

                // On Completed, shows the progress dialog modally and closes this dialog once the
                // progress dialog is dismissed.
                progressViewModel.ProgressChanged += (s2, e2) =>
                {
                    if (e2.Data.Event != ImportDataEvent.Completed)
                        return;

                    new ProgressDialog<ImportDataEventArgs>(progressViewModel) { Owner = this }.ShowDialog();
                    Close();
                };
                e.Item = progressViewModel;

            };
            _viewModel.UpdateCheckAllCheckBox += (s, e) =>
            {
                SetCheckBoxValue(e);
            };
        }

        private void BrowseButtonClick(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            var fileDialog = new OpenFileDialog { Filter = "Import Files (*.csv)|*.csv" };

            bool? result = fileDialog.ShowDialog();
            if (result != true)
                return;

            // The wait cursor is disposed on each path below before the method returns.
            var waitCursor = new WaitCursor();
            _viewModel.ImportPath = fileDialog.FileName;
            // A new collection is created on every load, so rows from a previously loaded file are
            // dropped.
            _viewModel.ArrayResult = new ObservableCollection<ConditionalSelectable<List<string>>>();
            var records = new ImportData();

            try
            {
                records = CsvImportDataReader.ReadMetadata(_viewModel.ImportPath, out _);
            }
            catch (Exception )
            {
                waitCursor.Dispose();
                SimpleMessage.ShowDialog(this, "Read Error", "There was an error reading your file and some of the data may be incorrect. Please review your data before importing.", null);
                if (records == null || records.Count == 0)
                    return;
                waitCursor = new WaitCursor();
            }

            importGrid.Columns.Clear();
            _viewModel.DynamicComboBoxList.Clear();

            // 00880 - Oct 13 2023 - Remove all empty rows.
            records.RemoveAll(r => r.All(w => w.IsEmpty()));

            records.ForEach(row =>
            {
                // The bound is Count - 1, so the last cell of a row is never rounded. Only cells
                // that contain a dot and parse as a double change. For example, with RoundDigits
                // 2, 3.14159 becomes 3.14.
                for (int i = 0; i < row.Count - 1; i++)
                {
                    double num;
                    if (row[i].Contains(".") && double.TryParse(row[i], out num))
                    {
                        row[i] = Math.Round(num, _viewModel.ApplyImportDataProvider.RoundDigits).ToString();
                    }
                }
                var crow = new ConditionalSelectable<List<string>>(row);
                // Each row reports its selection changes to the view model so that the select-all
                // state can follow.
                crow.IsSelectedChanged += _viewModel.UpdateAllRowsChecked;
                _viewModel.ArrayResult.Add(crow);
            });

            importGrid.ItemsSource = _viewModel.ArrayResult;

            importGrid.AutoGenerateColumns = false;

            Sollavo.UI.Wpf.ExtensionMethods.EnumerableExtensions.ForEach(_viewModel.ArrayResult, x =>
            {
                x.IsSelectedChanged += (s, f) =>
                {
                    // A second handler per row recomputes whether any row is selected.
                    _viewModel.AtLeastOneRowSelected = _viewModel.ArrayResult.Any(r => r.IsSelected);
                };
            });

            // With no rows, the grid's columns are cleared and no combo boxes are built.
            if (_viewModel.ArrayResult.Count == 0)
            {
                waitCursor.Dispose();
                return;
            }
            _viewModel.SelectedItem = _viewModel.ArrayResult.First();

            _selectAllRowsCheckBox = new CheckBox();
            _selectAllRowsCheckBox.Checked += CheckBoxChecked;
            _selectAllRowsCheckBox.Unchecked += CheckBoxUnchecked;
            var dataGridCheckBoxColumn = new DataGridTemplateColumn
            {
                // 00780 - Select all checkbox (Core Changes)
                Header = _selectAllRowsCheckBox
            };
            var dataTemplate = new DataTemplate();


            // The binding is two-way with PropertyChanged, so ticking a cell's checkbox updates
            // the row's IsSelected at once.
            var binding = new Binding("IsSelected") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            binding.Mode = BindingMode.TwoWay;
            var factory = new FrameworkElementFactory(typeof(CheckBox));
            factory.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, binding);
            dataTemplate.VisualTree = factory;
            dataGridCheckBoxColumn.CellTemplate = dataTemplate;

            var cellStyle = new Style();
            cellStyle.TargetType = typeof(DataGridCell);
            cellStyle.Setters.Add(new Setter(IsTabStopProperty, false));
            cellStyle.Setters.Add(new Setter(FocusVisualStyleProperty, null));
            cellStyle.Setters.Add(new Setter(BorderThicknessProperty, new Thickness(0)));
            cellStyle.Setters.Add(new Setter(HorizontalAlignmentProperty, HorizontalAlignment.Center));

            dataGridCheckBoxColumn.CellStyle = cellStyle;

            importGrid.Columns.Add(dataGridCheckBoxColumn);

            _comboBoxs.Clear();
            // A new CheckBox starts unchecked, so this raises Checked, and CheckBoxChecked selects
            // all rows.
            _selectAllRowsCheckBox.IsChecked = true;
            NumberOfUnSelectedDropDowns = _viewModel.ArrayResult[0].Item.Count;
            _viewModel.SelectedColumnHeaders = new ObservableCollection<string>();
            // The number of columns is taken from the first row.
            for (int i = 0; i < _viewModel.ArrayResult[0].Item.Count; i++)
            {
                var comboBox = new ComboBox { MinWidth = 130, ClipToBounds = true};
                _comboBoxs.Add(comboBox);
                // Each combo box gets its own copy of ColumnList, so a name can be removed from
                // one list without touching the others.
                _viewModel.DynamicComboBoxList.Add(new ObservableCollection<string>());
                foreach (var item in _viewModel.ColumnList)
                {
                    _viewModel.DynamicComboBoxList[i].Add(item);
                }
                comboBox.ItemsSource = _viewModel.DynamicComboBoxList[i];

                
                // Sorting with Comparer places names that are added back later in sorted position
                // rather than at the end.
                ListCollectionView view = CollectionViewSource.GetDefaultView(comboBox.ItemsSource) as ListCollectionView;
                if (view != null)
                {
                    view.CustomSort = _viewModel.Comparer;
                }
                // Starts on the first entry, which counts as unmapped. The handler is attached
                // only after this, so this selection does not change the counter.
                comboBox.SelectedItem = _viewModel.DynamicComboBoxList[i][0];
                // The numeric suffix is read back in DropDownListSelectionChanged so that each
                // combo box skips its own list.
                comboBox.Name = "dropDownLst_" + i;
                comboBox.SelectionChanged += DropDownListSelectionChanged;

                var column = new DataGridTextColumn { Header = comboBox };

                Binding trigger = new Binding("IsSelected");
                // Cells of rows whose IsSelected is false are shown in gray.
                DataTrigger valuetrigger = new DataTrigger
                {
                    Binding = trigger,
                    Value = false
                };
                valuetrigger.Setters.Add(new Setter(ForegroundProperty, Brushes.Gray));
                valuetrigger.Setters.Add(new Setter(BackgroundProperty, Brushes.LightGray));

                // 00843 - Style adjustments
                column.CellStyle = new Style();
                column.CellStyle.Triggers.Add(valuetrigger);
                column.CellStyle.Setters.Add(new Setter(BorderThicknessProperty, new Thickness(0)));
                column.CellStyle.Setters.Add(new Setter(FocusVisualStyleProperty, null));

                // Each text column shows cell i of the row's list, and the index is fixed in the
                // path string.
                var itemIndexBinding = new Binding($"Item[{i}]");
                column.IsReadOnly = true;
                column.Binding = itemIndexBinding;
                importGrid.Columns.Add(column);

            }
            waitCursor.Dispose();
        }
        private void CheckBoxChecked(object sender, RoutedEventArgs e)
        {
            _viewModel.SetAllRows(true);
        }

        private void CheckBoxUnchecked(object sender, RoutedEventArgs e)
        {
            // 00832 - Ensure that if all items are on, and you click 'deselect all', that it stays deselected
            if (_viewModel.AllRowsChecked)
                _viewModel.SetAllRows(false);
        }

        private void SetCheckBoxValue(EventArgs<bool> args)
        {
            // The header checkbox exists only after a file with at least one row has been loaded.
            if (_selectAllRowsCheckBox != null)
                _selectAllRowsCheckBox.IsChecked = args.Data;
        }

        /// <summary>
        /// Example with combo boxes 0 to 2. If combo 1 goes from the first entry to A, the counter
        /// drops and A is removed from combos 0 and 2. If it then goes from A to B, A is added back
        /// to them and B is removed. If it goes from B to the first or last entry, the counter
        /// rises and B is added back.
        /// </summary>
        private void DropDownListSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var combobox = (ComboBox)sender;
            string selected = combobox.SelectedItem == null ? null : combobox.SelectedItem.ToString();
            string removed = e.RemovedItems.Count == 1 ? e.RemovedItems[0].ToString() : null;

            // A change without a selected item, or without exactly one removed item, is ignored.
            if (selected == null || removed == null)
                return;

            if (removed.Equals(_viewModel.ColumnList[0]) || removed.Equals(_viewModel.ColumnList[_viewModel.ColumnList.Count-1]))
            {
                if (selected != _viewModel.ColumnList[0] && selected != _viewModel.ColumnList[_viewModel.ColumnList.Count - 1])
                {
                    NumberOfUnSelectedDropDowns--;
                    for (int i = 0; i < _viewModel.ArrayResult[0].Item.Count; i++)
                    {
                        // Skips the combo box that raised the event by comparing the index with
                        // its name suffix.
                        if (i.ToString().Equals(combobox.Name.Split('_')[1]))
                            continue;

                        _viewModel.DynamicComboBoxList[i].Remove(selected);
                    }
                }
            }
            else
            {
                if (selected == _viewModel.ColumnList[0] || selected == _viewModel.ColumnList[_viewModel.ColumnList.Count - 1])
                {
                    NumberOfUnSelectedDropDowns++;

                }
                for (int i = 0; i < _viewModel.ArrayResult[0].Item.Count; i++)
                {
                    if (i.ToString().Equals(combobox.Name.Split('_')[1]))
                        continue;

                    _viewModel.DynamicComboBoxList[i].Add(removed);
                    if (selected != _viewModel.ColumnList[0] && selected != _viewModel.ColumnList[_viewModel.ColumnList.Count - 1])
                    {
                        _viewModel.DynamicComboBoxList[i].Remove(selected);
                    }
                }
            }
            // True when at least one combo box maps to a real column.
            _viewModel.AtLeastOneDropDownSelected = NumberOfUnSelectedDropDowns < _viewModel.ArrayResult[0].Item.Count;
        }
    }
}
