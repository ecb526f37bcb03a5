using System;
using System.Collections.ObjectModel;
using Sollavo.UI.Wpf.UI.Progress;

namespace Sollavo.Runtime.Controls.Imports.DataGridImport.ViewModels
{
    /// <summary>
    /// Represents progress for importing to a detail table.
    /// </summary>
    public class ImportDataGridDetailProgressViewModel : ProgressViewModel<ImportDataEventArgs>
    {
        private readonly SectionProgress _rowsSection = new SectionProgress("Rows")
        {
            NotStartedDescription = "Importing Rows...",
            ProgressDescriptionWithoutSkips = "{0} of {1} rows",
            FailureDescription = "The following rows could not be imported:"
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportDataGridDetailProgressViewModel"/> class.
        /// </summary>
        public ImportDataGridDetailProgressViewModel()
        {
            base.Sections.Add(_rowsSection);
        }

        /// <summary>
        /// Sets the count before starting.
        /// </summary>
        /// <param name="count">The count.</param>
        public void SetCount(int count)
        {
            _rowsSection.TotalItems = count;
        }

        /// <summary>
        /// Handles the progress changed.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs{ImportDataEventArgs}" /> instance containing the event data.</param>
        protected override void HandleProgressChanged(object sender, EventArgs<ImportDataEventArgs> e)
        {
            ImportDataEvent importEvent = e.Data.Event;
            switch (importEvent)
            {
                case ImportDataEvent.Started:
                    base.OverallStatus = OperationStatus.InProgress;
                    _rowsSection.Status = OperationStatus.InProgress;
                    break;
                case ImportDataEvent.ItemImported:
                    // Each ItemImported adds one, so with 10 rows and SetCount(10) the text reads
                    // "10 of 10 rows" on completion.
                    _rowsSection.CompletedItems++;
                    OnPropertyChanged("CurrentAttemptedItems");
                    OnPropertyChanged("CompletionPercentage");
                    break;
                case ImportDataEvent.Aborted:
                    _rowsSection.Status = OperationStatus.CanceledByUser;
                    base.OverallStatus = OperationStatus.CanceledByUser;
                    break;
                case ImportDataEvent.Completed:
                    _rowsSection.Status = OperationStatus.CompletedSuccessfully;
                    base.OverallStatus = OperationStatus.CompletedSuccessfully;
                    break;
                // Other events still refresh the sections and are passed on below.
                default:
                    break;
            }
            // A new collection is assigned so bindings see a change even though the section
            // objects stay the same.
            base.Sections = new ObservableCollection<SectionProgress>(base.Sections);
            OnPropertyChanged("Sections");
            // Runs after the status is updated, so listeners see the new state.
            base.ProgressChangedRaiseEvent(e);
        }

        /// <summary>
        /// Gets the in progress title.
        /// </summary>
        /// <value>The in progress title.</value>
        public override string InProgressTitle { get { return "Importing Data to Detail..."; } }
        /// <summary>
        /// Gets the completed title.
        /// </summary>
        /// <value>The completed title.</value>
        public override string CompletedTitle { get { return "Import Results"; } }
        /// <summary>
        /// Gets the in progress header.
        /// </summary>
        /// <value>The in progress header.</value>
        public override string InProgressHeader { get { return ""; } }
        /// <summary>
        /// Gets the completed successfully header.
        /// </summary>
        /// <value>The completed successfully header.</value>
        public override string CompletedSuccessfullyHeader { get { return "Data Imported Successfully!"; } }
        /// <summary>
        /// Gets the completed with errors header.
        /// </summary>
        /// <value>The completed with errors header.</value>
        public override string CompletedWithErrorsHeader { get { return ""; } }
        /// <summary>
        /// Gets the in progress location description.
        /// </summary>
        /// <value>The in progress location description.</value>
        public override string InProgressLocationDescription { get { return "Importing data from this location:"; } }
        /// <summary>
        /// Gets the completed location description.
        /// </summary>
        /// <value>The completed location description.</value>
        public override string CompletedLocationDescription { get { return "The program imported data from this location:"; } }
        /// <summary>
        /// Gets the in progress action description.
        /// </summary>
        /// <value>The in progress action description.</value>
        public override string InProgressActionDescription { get { return "Importing"; } }
        /// <summary>
        /// Gets the completed action description.
        /// </summary>
        /// <value>The completed action description.</value>
        public override string CompletedActionDescription { get { return "Imported:"; } }
        /// <summary>
        /// Gets the cancel description.
        /// </summary>
        /// <value>The cancel description.</value>
        public override string CancelDescription { get { return ""; } }

    }
}
