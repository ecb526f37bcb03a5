/*
 * Drives the calculation regression diff tool. It holds a baseline regression formset and a
 * comparison, which is either another regression formset or a live IFormset. It computes their
 * Diff list off the UI thread and stores it, with two form-id lookups, in a ReportData. The View
 * property turns that data on demand into a grouped or flat report view model, and every reload
 * discards both so they are rebuilt from the new data. Opening another file goes through the
 * LoadRegressionFormset event, which asks a handler for a path, then loads the file and reruns the
 * comparison; export writes the flat view's rows to a CSV file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Win32;
using Prism.Commands;
using Sollavo.Core;
using Sollavo.Core.Model;
using Sollavo.Core.Serialization;
using Sollavo.Runtime.Controls.Diagnostics.InspectorTools.CalcRegressionDiff.FlatReportView;
using Sollavo.Runtime.Controls.Diagnostics.InspectorTools.CalcRegressionDiff.GroupedReportView;
using Sollavo.Runtime.Diagnostics.CalcRegression;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Masters;

namespace Sollavo.Runtime.Controls.Diagnostics.InspectorTools.CalcRegressionDiff
{
    public class CalcRegressionDiffViewModel : ViewModelBase
    {
        #region Declarations

        /// <summary>
        /// Baseline side of every comparison; LoadBaseline replaces it and then recomputes the
        /// comparison against it.
        /// </summary>
        private RegressionFormset _baseRegressionFormset;
        /// <summary>
        /// Comparison side when it is a saved regression formset; LoadBaseline prefers this over
        /// _crrFormset whenever it is non-null.
        /// </summary>
        private RegressionFormset _crrRegressionFormset;
        /// <summary>
        /// Comparison side when a live formset is compared; LoadBaseline uses it only while
        /// _crrRegressionFormset is null.
        /// </summary>
        private IFormset _crrFormset;

        /// <summary>
        /// Result of the latest comparison; View returns null while this is still unset.
        /// </summary>
        private ReportData _data;

        /// <summary>
        /// GroupedView and FlatView are independent flags; View checks only FlatView, so the flat
        /// report is shown whenever it is true, whatever GroupedView holds.
        /// </summary>
        private bool _groupedView;
        private bool _flatView;
        /// <summary>
        /// Built lazily by the View getter and cleared by ResetView after each new comparison.
        /// </summary>
        private FlatReportViewModel _flatViewModel;
        private GroupedReportViewModel _groupedViewModel;

        private bool _allowOtherBaseline;
        private bool _allowOtherComparison;
        private bool _allowExportComparison;
        private bool _isBusy;
        private string _busyMessage;
        private string _crzFilePath;

        #endregion

        #region Properties

        public bool GroupedView
        {
            get => _groupedView;
            set
            {
                if (value == _groupedView)
                {
                    return;
                }

                _groupedView = value;
                OnPropertyChanged(nameof(GroupedView));
                // View depends on the flag, so bindings are told to re-read it, which may build
                // the matching report view model.
                OnPropertyChanged(nameof(View));
            }
        }

        public bool FlatView
        {
            get => _flatView;
            set
            {
                if (value == _flatView)
                {
                    return;
                }

                _flatView = value;
                OnPropertyChanged(nameof(FlatView));
                OnPropertyChanged(nameof(View));
            }
        }

        /// <summary>
        /// Returns the flat report when FlatView is set and the grouped one otherwise, creating it
        /// from _data on the first read after a reset. Example: after a new comparison ResetView
        /// nulls both, so the next read with FlatView false builds a GroupedReportViewModel from
        /// the new Diffs and caches it until the next reset.
        /// </summary>
        public BaseDiffReportViewModel View
        {
            get
            {
                if (FlatView)
                {
                    if (_flatViewModel == null && _data != null)
                    {
                        _flatViewModel = new FlatReportViewModel(_data.Diffs, _data.GetBaselineFormId, _data.GetCurrentFormId);
                    }

                    return _flatViewModel;
                }

                if (_groupedViewModel == null && _data != null)
                {
                    _groupedViewModel = new GroupedReportViewModel(_data.Diffs, _data.GetBaselineFormId, _data.GetCurrentFormId);
                }

                return _groupedViewModel;
            }
        }

        public bool AllowOtherBaseline
        {
            get => _allowOtherBaseline;
            set
            {
                if (value == _allowOtherBaseline)
                {
                    return;
                }

                _allowOtherBaseline = value;
                OnPropertyChanged(nameof(AllowOtherBaseline));
                // OpenBaseline's can-execute delegate reads this flag, so the command must exist
                // before the property is first set.
                OpenBaseline.RaiseCanExecuteChanged();
            }
        }

        public DelegateCommand OpenBaseline { get; private set; }

        public bool AllowOtherComparison
        {
            get => _allowOtherComparison;
            set
            {
                if (value == _allowOtherComparison)
                {
                    return;
                }

                _allowOtherComparison = value;
                OnPropertyChanged(nameof(AllowOtherComparison));
                OpenComparison.RaiseCanExecuteChanged();
            }
        }

        public bool AllowExportComparison
        {
            get => _allowExportComparison;
            set
            {
                if (value == _allowExportComparison)
                {
                    return;
                }

                _allowExportComparison = value;
                OnPropertyChanged(nameof(AllowExportComparison));
                ExportComparison.RaiseCanExecuteChanged();
            }
        }

        public DelegateCommand OpenComparison { get; private set; }

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                if (value == _isBusy)
                {
                    return;
                }

                _isBusy = value;
                OnPropertyChanged(nameof(IsBusy));
            }
        }

        public string BusyMessage
        {
            get => _busyMessage;
            set
            {
                if (value == _busyMessage)
                {
                    return;
                }

                _busyMessage = value;
                OnPropertyChanged(nameof(BusyMessage));
            }
        }

        public string CrzFilePath
        {
            get => _crzFilePath;
            set
            {
                if (value == _crzFilePath)
                {
                    return;
                }

                _crzFilePath = value;
                OnPropertyChanged(nameof(CrzFilePath));
            }
        }

        public DelegateCommand ExportComparison { get; private set; }

        #endregion

        /// <summary>
        /// Raised by OpenRegressionFormset to ask the host for a file path; the handler puts the
        /// path in Item, or sets Cancel or leaves Item null to abort.
        /// </summary>
        public event EventHandler<CancelEventArgs<string>> LoadRegressionFormset;

        public CalcRegressionDiffViewModel(RegressionFormset baseline, RegressionFormset comparison)
        {
            _baseRegressionFormset = baseline;
            _crrRegressionFormset = comparison;

            // The commands are created before the Allow flags are set because each setter calls
            // RaiseCanExecuteChanged on its command.
            OpenBaseline = new DelegateCommand(() =>
                                               {
                                                   OpenRegressionFormset(formset => LoadBaseline(formset));
                                               },
                                               () => AllowOtherBaseline);
            OpenComparison = new DelegateCommand(() =>
                                                 {
                                                     OpenRegressionFormset(formset => LoadComparison(formset));
                                                 },
                                                 () => AllowOtherComparison);
            ExportComparison = new DelegateCommand(ExportComparisonResultsByName,
                                                   () => AllowExportComparison);

            AllowOtherBaseline = true;
            AllowOtherComparison = true;
            // Export stays disabled until LoadBaseline completes; loading a comparison on its own
            // does not enable it.
            AllowExportComparison = false;

            // Blocks on a thread-pool task so the first comparison is in _data when the
            // constructor returns; with a null baseline or comparison the report is empty.
            Task.Run(() => LoadComparison(comparison)).Wait();
            // Selecting the grouped report raises View again, now with _data in place.
            GroupedView = true;
        }

        /// <summary>
        /// Replaces the baseline and reruns the comparison against whichever comparison source is
        /// held, keeping the current AllowOtherComparison setting; only this method enables export.
        /// </summary>
        public async Task LoadBaseline(RegressionFormset baseline, bool allowOtherBaselineLoad = true)
        {
            AllowOtherBaseline = allowOtherBaselineLoad;
            _baseRegressionFormset = baseline;
             
            // A regression comparison takes precedence, and the live formset is used only when
            // none is held; if both are null the diff list is empty.
            if (_crrRegressionFormset != null)
            {
                await LoadComparison(_crrRegressionFormset, AllowOtherComparison);
            }
            else
            {
                await LoadComparison(_crrFormset, AllowOtherComparison);
            }

            AllowExportComparison = true;
        }

        /// <summary>
        /// Stores the regression comparison and diffs it against the current baseline off the UI
        /// thread; the result replaces _data and drops both cached report view models.
        /// </summary>
        public async Task LoadComparison(RegressionFormset comparison, bool allowOtherComparisonLoad = true)
        {
            AllowOtherComparison = allowOtherComparisonLoad;
            _crrRegressionFormset = comparison;

            // ToList materialises the diffs once, and every report view model built later reads
            // this same list.
            var diffs = (await CalculateDiffItems(_baseRegressionFormset, comparison)).ToList();
            _data = new ReportData
                    {
                        Diffs = diffs,
                        GetBaselineFormId = GetFormIdProvider(_baseRegressionFormset),
                        GetCurrentFormId = GetFormIdProvider(comparison)
                    };

            ResetView();
        }

        /// <summary>
        /// Live-formset counterpart; it leaves _crrRegressionFormset as it was, and current-side
        /// form ids come from the formset's loaded forms rather than from regression data.
        /// </summary>
        public async Task LoadComparison(IFormset comparison, bool allowOtherComparisonLoad = true)
        {
            AllowOtherComparison = allowOtherComparisonLoad;
            _crrFormset = comparison;

            var diffs = (await CalculateDiffItems(_baseRegressionFormset, comparison)).ToList();
            _data = new ReportData
                    {
                        Diffs = diffs,
                        GetBaselineFormId = GetFormIdProvider(_baseRegressionFormset),
                        GetCurrentFormId = GetFormIdProvider(comparison)
                    };

            ResetView();
        }

        /// <summary>
        /// async void because it is called from a command; any exception from Load or the report
        /// step is caught here and the busy state is cleared.
        /// </summary>
        private async void OpenRegressionFormset(Func<RegressionFormset, Task> generateReport)
        {
            var args = new CancelEventArgs<string>();
            LoadRegressionFormset?.Invoke(this, args);

            // Cancelling or supplying no path leaves the busy state and CrzFilePath untouched.
            if (args.Cancel || args.Item == null)
            {
                return;
            }

            IsBusy = true;
            // CrzFilePath records the chosen file even if loading it fails below.
            CrzFilePath = args.Item;

            try
            {
                BusyMessage = "Loading data...";
                // Deserialisation runs on the thread pool; the loaded formset then goes to
                // generateReport, which is LoadBaseline or LoadComparison depending on which
                // command ran.
                var comparison = await Task.Run(() => RegressionFormset.Load(args.Item));
                BusyMessage = "Generating diff. report...";
                // Create report
                await generateReport(comparison);
            }
            catch (Exception ex)
            {
                // Failures only reach debug output; _data is replaced only after a diff completes,
                // so the displayed report stays as it was.
                System.Diagnostics.Debug.WriteLine(ex);
            }
            finally
            {
                IsBusy = false;
                BusyMessage = string.Empty;
            }
        }

        /// <summary>
        /// Switches to the flat report and writes its rows to a CSV file the user picks.
        /// </summary>
        private async void ExportComparisonResultsByName()
        {
            IsBusy = true;

            if (!FlatView)
            {
                // Setting FlatView only raises notifications; _flatViewModel is created when View
                // is then read, so the check below skips the export if nothing has read it with
                // FlatView set.
                FlatView = true;
            }

            if (_flatViewModel is not null)
            {
                var saveFileDialog = new SaveFileDialog
                                     {
                                         Filter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*"
                                     };

                var result = saveFileDialog.ShowDialog();

                // A dismissed dialog returns false or null; both end the export and clear the busy
                // flag.
                if (!result.HasValue || !result.Value)
                {
                    IsBusy = false;
                    return;
                }

                var stream = new System.IO.StreamWriter(saveFileDialog.FileName, false);
                using (var writer = new CsvWriter(stream))
                {
                    // The nine header columns match the values written for each item below, with
                    // null fields written as empty strings.
                    writer.WriteLine("Form", "B. Ver", "C. Ver", "Sheet", "Cell", "Row", "Column", "Baseline", "Current");
                     
                    foreach (var item in _flatViewModel.Items)
                    {
                        writer.WriteLine(item.Form ?? "",
                                         item.BaselineFormVersion ?? "",
                                         item.CurrentFormVersion ?? "",
                                         item.Sheet ?? "",
                                         item.Cell ?? "",
                                         item.Row ?? "",
                                         item.Column ?? "",
                                         item.BaselineValue ?? "",
                                         item.CurrentValue ?? "");
                    }
                }

                stream.Flush();
            }

            IsBusy = false;
            BusyMessage = string.Empty;
        }

        /// <summary>
        /// Drops both cached report view models so View rebuilds from the new _data, and notifies
        /// bindings to read it.
        /// </summary>
        private void ResetView()
        {
            _flatViewModel = null;
            _groupedViewModel = null;
            OnPropertyChanged(nameof(View));
        }

        #region Private Members

        /// <summary>
        /// A missing regression formset yields a lookup that returns null for every form name.
        /// </summary>
        private static Func<string, FormMasterId> GetFormIdProvider(RegressionFormset formset)
        {
            return formset == null ? name => null : formset.GetFormId;
        }

        /// <summary>
        /// For a live formset the lookup returns the loaded form's MasterId, or
        /// FormMasterId.Default when no form matches; a null formset yields null for every name.
        /// </summary>
        private static Func<string, FormMasterId> GetFormIdProvider(IFormset formset)
        {
            return formset == null ? name => null : formGroup =>
                                                    {
                                                        var form = formset.GetForm(formGroup);
                                                        return form == null ? FormMasterId.Default : form.MasterId;
                                                    };
        }

        /// <summary>
        /// Returns an empty result without starting a task when either side is missing; otherwise
        /// GetDiffs runs on the thread pool.
        /// </summary>
        private static Task<IEnumerable<Diff>> CalculateDiffItems(RegressionFormset baseRegressionFormset, RegressionFormset crrRegressionFormset)
        {
            if (baseRegressionFormset == null || crrRegressionFormset == null)
            {
                return Task.FromResult(Enumerable.Empty<Diff>());
            }

            return Task.Run(() => baseRegressionFormset.GetDiffs(crrRegressionFormset));
        }

        /// <summary>
        /// Before comparing, it recalculates the live formset with FakeSystemInfo set to true. The
        /// finally block removes the variable and recalculates again, so the formset leaves that
        /// state even if the comparison throws; the exception still reaches the caller.
        /// </summary>
        private static Task<IEnumerable<Diff>> CalculateDiffItems(RegressionFormset baseRegressionFormset, IFormset crrFormset)
        {
            if (baseRegressionFormset == null || crrFormset == null)
            {
                return Task.FromResult(Enumerable.Empty<Diff>());
            }

            return Task.Run<IEnumerable<Diff>>(() =>
                            {
                                var diffItems = new List<Diff>();
                                try
                                {
                                    crrFormset.VarSet.SetVariable("FakeSystemInfo", true);
                                    crrFormset.Recalculate(forceFullRecalc: false);
                                    var tracker = crrFormset.CalculationContext.EventTracker;
                                    var startEvent = new Calculation.RuntimeEvent(Calculation.RuntimeEventType.RegressionInfo, crrFormset.UniformId, "Comparing formset to baseline");
                                    // The comparison is wrapped in a tracked regression event so
                                    // that it appears in the formset's event log, followed by a
                                    // summary event.
                                    using (tracker.TrackEvent(startEvent))
                                    {
                                        var diffs = baseRegressionFormset.GetDiffs(crrFormset);
                                        diffItems = diffs.ToList();
                                    }

                                    var msg = diffItems.IsNullOrEmpty() ? "No diffs" : "Differences found";
                                    var doneEvent = new Calculation.RuntimeEvent(Calculation.RuntimeEventType.RegressionInfo, crrFormset.UniformId, msg);
                                    tracker.RecordEvent(doneEvent);
                                }
                                finally
                                {
                                    crrFormset.VarSet.RemoveVariable("FakeSystemInfo");
                                    crrFormset.Recalculate(forceFullRecalc: false);
                                }

                                return diffItems;
                            });
        }

        #endregion

        #region Internal Types

        /// <summary>
        /// Bundles a comparison's diffs with the baseline and current form-id lookups that both
        /// report view models take in their constructors.
        /// </summary>
        private class ReportData
        {
            public List<Diff> Diffs { get; set; }
            public Func<string, FormMasterId> GetBaselineFormId { get; set; }
            public Func<string, FormMasterId> GetCurrentFormId { get; set; }
        }

        #endregion
    }
}
