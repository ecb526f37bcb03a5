/*
 * Shows the slowest calculation locations in a grid, using timings from the calculation engine
 * that are added into a running total each time Update is called with recalculated set. Update
 * rebuilds the rows from that total in one of three ways, chosen by the radio buttons: per cell,
 * summed per sheet, or summed per form. It keeps the top N rows by time and works out each row's
 * share of the total. Selecting a row moves the parent window's formset view to that form, sheet
 * and cell. Clearing drops the timings here and in the engine, and export writes the shown rows as
 * CSV with columns that match the grouping.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Structure.Forms.Common;

namespace Sollavo.Runtime.Controls.Diagnostics.InspectorTools
{
    /// <summary>
    ///     Interaction logic for CalcStatsTab.xaml
    /// </summary>
    public partial class CalcStatsTab : TabItem, INotifyPropertyChanged
    {
        private readonly ObservableCollection<LocationInformation> _locationData =
            new ObservableCollection<LocationInformation>();

        private readonly FormsetDataInspectorWindow _parent;
        /// <summary>
        /// Accumulated milliseconds keyed by form name, instance, sheet name and cell position;
        /// null until the first recalculated Update and again after clearing, and while null Update
        /// shows an empty grid.
        /// </summary>
        private Dictionary<Tuple<string, int, string, MatrixPos>, long> timings;

        private long _totalTime;

        public CalcStatsTab(FormsetDataInspectorWindow parentWindow)
        {
            InitializeComponent();
            _parent = parentWindow;
        }

        public ObservableCollection<LocationInformation> LocationData => _locationData;

        public long TotalTime
        {
            get => _totalTime;
            set
            {
                _totalTime = value;
                OnPropertyChanged("TotalTime");
            }
        }

        /// <summary>
        /// Without recalculated it only redisplays what is already stored, so the grid can be
        /// regrouped or cut down without taking new engine timings.
        /// </summary>
        public void Update(bool recalculated = false)
        {
            _locationData.Clear();

            if (timings == null)
            {
                // Copying the engine's timings into a new dictionary means later += merges change
                // only this tab's totals.
                if (recalculated)
                    timings =
                        new Dictionary<Tuple<string, int, string, MatrixPos>, long>(
                            CalculationEngine.GetTimings());
                else
                    return;
            }
            else if (recalculated)
            {
                // Adds each new timing to the stored one with the same key, so repeated
                // recalculations sum: 40 ms then 25 ms for one cell shows 65.
                foreach (var pair in CalculationEngine.GetTimings())
                    if (timings.ContainsKey(pair.Key))
                        timings[pair.Key] += pair.Value;
                    else
                        timings[pair.Key] = pair.Value;
            }

            // Returning here leaves the grid empty and TotalTime at its previous value.
            if (!timings.Any()) return;

            TotalTime = timings.Values.Sum();

            int numItems;
            // Empty or non-numeric text falls back to 10; zero or a negative number passes
            // through, and Take then yields no rows.
            if (!int.TryParse(TxtNumItems.Text, out numItems)) numItems = 10;
            //Force at most 100. Just for performance of this UI element.
            if (numItems > 100) numItems = 100;

            // The ?. and ?? false treat a missing or unset radio button as unchecked, which falls
            // through to the per-cell view.
            if (RadForm?.IsChecked ?? false)
            {
                //Combine forms.
                var pairs = timings.ToList();
                var formTotals = new Dictionary<Tuple<string, int>, long>();
                foreach (var pair in pairs)
                {
                    // Drops sheet and position, so every cell of one form instance adds into one
                    // total.
                    var key = new Tuple<string, int>(pair.Key.Item1, pair.Key.Item2);
                    if (formTotals.ContainsKey(key))
                        formTotals[key] += pair.Value;
                    else
                        formTotals[key] = pair.Value;
                }

                var pairs2 = formTotals.ToList();
                // The negated comparison sorts by milliseconds from largest down, so Take keeps
                // the largest totals.
                pairs2.Sort((s1, s2) => -s1.Value.CompareTo(s2.Value));
                foreach (var pair in pairs2.Take(numItems))
                {
                    // Share of the whole accumulated total, rounded to two places: 250 of 800 ms
                    // gives 31.25.
                    var percent = Math.Round(pair.Value * 100.0 / TotalTime, 2);
                    _locationData.Add(new LocationInformation
                    {
                        FormName = pair.Key.Item1,
                        Instance = pair.Key.Item2,
                        SheetName = "",
                        Address = "",
                        Milliseconds = pair.Value,
                        Percent = percent
                    });
                }
            }
            else if (RadSheet?.IsChecked ?? false)
            {
                //Combine sheets
                var pairs = timings.ToList();
                var sheetTotals = new Dictionary<Tuple<string, int, string>, long>();
                foreach (var pair in pairs)
                {
                    // Keeps form, instance and sheet, summing every cell position within that
                    // sheet.
                    var key = new Tuple<string, int, string>(pair.Key.Item1, pair.Key.Item2, pair.Key.Item3);
                    if (sheetTotals.ContainsKey(key))
                        sheetTotals[key] += pair.Value;
                    else
                        sheetTotals[key] = pair.Value;
                }

                var pairs2 = sheetTotals.ToList();
                pairs2.Sort((s1, s2) => -s1.Value.CompareTo(s2.Value));
                foreach (var pair in pairs2.Take(numItems))
                {
                    var percent = Math.Round(pair.Value * 100.0 / TotalTime, 2);
                    _locationData.Add(new LocationInformation
                    {
                        FormName = pair.Key.Item1,
                        Instance = pair.Key.Item2,
                        SheetName = pair.Key.Item3,
                        Address = "",
                        Milliseconds = pair.Value,
                        Percent = percent
                    });
                }
            }
            else
            {
                var pairs = timings.ToList();
                pairs.Sort((s1, s2) => -s1.Value.CompareTo(s2.Value));
                foreach (var pair in pairs.Take(numItems))
                {
                    // The position is formatted with ToString(false, false), and row selection
                    // parses this same text back with MatrixPos.TryParse.
                    var address = pair.Key.Item4;
                    var percent = Math.Round(pair.Value * 100.0 / TotalTime, 2);
                    _locationData.Add(new LocationInformation
                    {
                        FormName = pair.Key.Item1,
                        Instance = pair.Key.Item2,
                        SheetName = pair.Key.Item3,
                        Address = address.ToString(false, false),
                        Milliseconds = pair.Value,
                        Percent = percent
                    });
                }
            }

            // Setting each column to its actual width and then back to NaN makes auto-sized
            // columns measure again for the new rows, so they can shrink as well as grow.
            foreach (var c in DataGridView.Columns)
            {
                if (double.IsNaN(c.Width)) c.Width = c.ActualWidth;
                c.Width = double.NaN;
            }
        }

        private void ButtonClicked(object sender, RoutedEventArgs e)
        {
            Update();
        }

        /// <summary>
        /// Each change to the text rebuilds the list from the stored timings without taking new
        /// ones.
        /// </summary>
        private void TxtNumItems_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            Update();
        }

        /// <summary>
        /// Nulling timings and clearing the engine together mean the next recalculated Update
        /// starts from a fresh snapshot; the Update here just empties the grid.
        /// </summary>
        private void ButtonClearData_OnClick(object sender, RoutedEventArgs e)
        {
            TotalTime = 0;
            timings = null;
            CalculationEngine.ClearTimings();
            Update();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// For each newly selected row it tries to activate the form, then the sheet, then the
        /// cell, and stops at the level the current grouping shows.
        /// </summary>
        private void ItemView_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_parent == null) return;
            var formsetViewModel = _parent.FormsetViewModel;
            if (formsetViewModel == null) return;

            foreach (var item in e.AddedItems)
            {
                var row = item as LocationInformation;
                if (row == null) continue;

                var key = FormKey.Create(row.FormName, row.Instance);

                if (formsetViewModel.SetActiveFormView(key))
                {
                    // In form mode a row has no sheet, so navigation ends once the form is active.
                    if (RadForm.IsChecked ?? false) break;

                    // Sheet names are compared without regard to case, and a sheet counts only if
                    // it also becomes the active sheet view.
                    foreach (var sheetView in formsetViewModel.ActiveFormView.GetSheetViews())
                        if (sheetView.SheetLayout.Sheet.Name.EqualsIgnoreCase(row.SheetName) &&
                            formsetViewModel.ActiveFormView.SetActiveSheetView(sheetView.ViewInstanceId))
                        {
                            // This break leaves only the sheet loop; the outer loop then moves on
                            // to any other added items.
                            if (RadSheet.IsChecked ?? false) break;
                            if (MatrixPos.TryParse(row.Address, out var rowAddress))
                            {
                                var sheetViewModel = formsetViewModel.ActiveSheetView;
                                var viewPosId = sheetViewModel.SheetLayout.GetViewPosId(rowAddress);
                                // If the address does not parse or the cell cannot be activated,
                                // the loop goes on to other sheets with the same name.
                                if (sheetViewModel.SetActiveCellView(viewPosId, true, false)) break;
                            }
                        }
                }
            }
        }

        private void ExportData_OnClick(object sender, RoutedEventArgs e)
        {
            var saveFileDialog = new SaveFileDialog
            {
                Filter = "CSV File (*.csv)|*.csv",
                FileName = "CalcStats",
                Title = "Save As"
            };

            var result = saveFileDialog.ShowDialog();
            if (result != true) return;

            try
            {
                // Passing false overwrites any existing file at the chosen path.
                var sw = new StreamWriter(saveFileDialog.FileName, false);

                //Write header
                sw.Write("Form");
                sw.Write(",");
                sw.Write("Instance");
                sw.Write(",");
                // The header follows the same radio state as the rows below, so Sheet is left out
                // in form mode and Address in both form and sheet mode.
                if (!(RadForm.IsChecked ?? false))
                {
                    sw.Write("Sheet");
                    sw.Write(",");
                    if (!(RadSheet.IsChecked ?? false))
                    {
                        sw.Write("Address");
                        sw.Write(",");
                    }
                }

                sw.Write("ms");
                sw.Write(",");
                sw.WriteLine("pct");

                //Write data
                foreach (var location in LocationData)
                {
                    sw.Write(location.FormName);
                    sw.Write(",");
                    sw.Write(location.Instance);
                    sw.Write(",");
                    if (!(RadForm.IsChecked ?? false))
                    {
                        // A sheet name with a comma is wrapped in quotes so it stays one CSV
                        // field.
                        if (location.SheetName.Contains(",")) sw.Write("\"");
                        sw.Write(location.SheetName);
                        if (location.SheetName.Contains(",")) sw.Write("\"");
                        sw.Write(",");
                        if (!(RadSheet.IsChecked ?? false))
                        {
                            sw.Write(location.Address);
                            sw.Write(",");
                        }
                    }

                    sw.Write(location.Milliseconds);
                    sw.Write(",");
                    sw.WriteLine(location.Percent);
                }

                sw.Flush();
                sw.Close();
            }
            catch (Exception ex)
            {
                // Any failure while writing is shown to the user with its stack trace instead of
                // being thrown further.
                MessageBox.Show(ex.Message + "\n" + ex.StackTrace);
            }
        }
    }
}
