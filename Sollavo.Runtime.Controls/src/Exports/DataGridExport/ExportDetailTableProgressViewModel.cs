using Sollavo.UI.Wpf.UI.Progress;
using System;
using System.Collections.ObjectModel;
using System.Linq;


namespace Sollavo.Runtime.Controls.Exports.DataGridExport
{
    /// <summary>
    /// View model for a data table export: one "Rows" section sized by SetRowCount and one "Save"
    /// section for the single output file.
    /// </summary>
    public class ExportDetailTableProgressViewModel : ProgressViewModel<ExportDataEventArgs>
    {
        private readonly SectionProgress _rowsSection = new SectionProgress("Rows")
        {
            NotStartedDescription = "Exporting Rows...",
            ProgressDescriptionWithoutSkips = "{0} of {1} rows",
            FailureDescription =
                "The following rows could not be exported:"
        };

        /// <summary>
        /// TotalItems is fixed at 1 because an export writes exactly one file, so FileSaved or
        /// FileNotSaved brings this section to 1 of 1.
        /// </summary>
        private readonly SectionProgress _saveFileSection = new SectionProgress("Save")
        {
            NotStartedDescription = "Saving File...",
            ProgressDescriptionWithoutSkips = "{0} of {1} files",
            FailureDescription =
                "File not saved. Please check to ensure that this file is not open in any other application.",
            TotalItems = 1
        };

        public ExportDetailTableProgressViewModel()
        {
            // Sections are added rows first, then save, which is the order the export runs in.
            Sections.Add(_rowsSection);
            Sections.Add(_saveFileSection);
        }

        /// <summary>
        /// Call before rows are exported so "{0} of {1} rows" shows the real total.
        /// </summary>
        public void SetRowCount(int count)
        {
            _rowsSection.TotalItems = count;
        }

        /// <summary>
        /// Maps each export event onto section and overall status, then republishes Sections and
        /// forwards the event to listeners.
        /// </summary>
        protected override void HandleProgressChanged(object sender, EventArgs<ExportDataEventArgs> e)
        {
            // update sections
            var progress = e.Data;
            switch (progress.Event)
            {
                case ExportDataEvent.Started:
                    OverallStatus = OperationStatus.InProgress;
                    _rowsSection.Status = OperationStatus.InProgress;
                    break;

                case ExportDataEvent.ItemExported:
                    // Only the count changes here; the derived properties are raised by name so
                    // bindings to them refresh.
                    _rowsSection.CompletedItems++;
                    OnPropertyChanged("CurrentAttemptedItems");
                    OnPropertyChanged("CompletionPercentage");
                    break;

                case ExportDataEvent.ExportCompleted:
                    // Any row recorded as failed turns the whole rows section to Failed even
                    // though the export ran to its end.
                    _rowsSection.Status = (_rowsSection.FailedItems.Any()) ? OperationStatus.CompletedWithErrors : OperationStatus.CompletedSuccessfully;
                    OnPropertyChanged("CurrentAttemptedItems");
                    OnPropertyChanged("CompletionPercentage");
                    break;

                case ExportDataEvent.SaveFileStarted:
                    _saveFileSection.Status = OperationStatus.InProgress;
                    break;

                case ExportDataEvent.FileSaved:
                    _saveFileSection.CompletedItems++;
                    _saveFileSection.Status = OperationStatus.CompletedSuccessfully;
                    OnPropertyChanged("CurrentAttemptedItems");
                    OnPropertyChanged("CompletionPercentage");
                    break;

                case ExportDataEvent.FileNotSaved:
                    // A failed save still counts as attempted, so the percentage reaches its end
                    // while the status shows the failure.
                    _saveFileSection.CompletedItems++;
                    _saveFileSection.Status = OperationStatus.CompletedWithErrors;
                    // The export location is listed as the failed item, since the file as a whole
                    // was not saved.
                    _saveFileSection.FailedItems.Add(Location);
                    OverallStatus = OperationStatus.CompletedWithErrors;
                    OnPropertyChanged("CurrentAttemptedItems");
                    OnPropertyChanged("CompletionPercentage");
                    break;

                case ExportDataEvent.Aborted:
                    // Sections that already finished keep their Success or Failed result; only
                    // unfinished ones are marked Aborted.
                    if (_rowsSection.Status != OperationStatus.CompletedSuccessfully && _rowsSection.Status != OperationStatus.CompletedWithErrors)
                    {
                        _rowsSection.Status = OperationStatus.CanceledByUser;
                    }
                    if (_saveFileSection.Status != OperationStatus.CompletedSuccessfully && _saveFileSection.Status != OperationStatus.CompletedWithErrors)
                    {
                        _saveFileSection.Status = OperationStatus.CanceledByUser;
                    }
                    OverallStatus = OperationStatus.CanceledByUser;
                    break;

                case ExportDataEvent.Completed:
                    // The rows section ends as ExportCompleted would end it, and the overall result
                    // keeps any failure recorded in the sections.
                    _rowsSection.Status = (_rowsSection.FailedItems.Any()) ? OperationStatus.CompletedWithErrors : OperationStatus.CompletedSuccessfully;
                    OverallStatus = Sections.Any(s => s.Status == OperationStatus.CompletedWithErrors) ? OperationStatus.CompletedWithErrors : OperationStatus.CompletedSuccessfully;
                    break;
            }
            // A new collection instance is assigned so bindings see a changed reference and redraw
            // the section list.
            Sections = new ObservableCollection<SectionProgress>(Sections);
            OnPropertyChanged("Sections");
            ProgressChangedRaiseEvent(e);
        }

        /// <summary>
        /// Title of the parent control used when the process is running
        /// </summary>
        public override string InProgressTitle
        {
            get { return "Export..."; }
        }

        /// <summary>
        /// Title of the parent control used after the process finishes
        /// </summary>
        public override string CompletedTitle
        {
            get { return "Export Results"; }
        }

        /// <summary>
        /// Header above the locations when the operation is running
        /// </summary>
        public override string InProgressHeader
        {
            get { return ""; }
        }

        /// <summary>
        /// Header above the locations when the operation is completed successfully
        /// </summary>
        public override string CompletedSuccessfullyHeader
        {
            get { return "Exported Successfully!"; }
        }

        /// <summary>
        /// Header above the locations when the operation is completed with at least one failure
        /// </summary>
        public override string CompletedWithErrorsHeader
        {
            get { return "Export Failed!"; }
        }

        /// <summary>
        /// Description above the location text when the operation is running
        /// </summary>
        public override string InProgressLocationDescription
        {
            get { return "Exporting data to this location:"; }
        }

        /// <summary>
        /// Description above the location text when the operation is completed
        /// </summary>
        public override string CompletedLocationDescription
        {
            get { return "The program exported data to this location:"; }
        }

        /// <summary>
        /// Description of the location decribed in CompletedLocationDescription that tells the user what the location was
        /// </summary>
        public override string InProgressActionDescription
        {
            get { return "Exporting"; }
        }

        /// <summary>
        /// Description of the location decribed in CompletedLocationDescription that tells the user what the location was
        /// </summary>
        public override string CompletedActionDescription
        {
            get { return "Exported:"; }
        }

        /// <summary>
        /// Text used to indicate that reports have been canceled and cleaned up (not used for export)
        /// </summary>
        public override string CancelDescription
        {
            // Left empty because export has no cancel cleanup message.
            get { return ""; }
        }
    }
}
