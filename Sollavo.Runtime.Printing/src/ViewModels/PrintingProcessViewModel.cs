/*
 * Shows print-job progress: PrintingProcessEventArgs carries each printing event, and
 * PrintingProcessViewModel turns these events into per-job sections and an overall status on its
 * progress base. A Started event builds one section per entry in AllJobs. Later events find their
 * section by matching CurrentJobId to the section name and update counts, status and the Location
 * text. After every event all bound properties are re-announced and the event is forwarded.
 * Cancelling takes two steps: CancelOperation asks a listener to confirm and sets Cancel, and a
 * later Canceled event marks in-progress sections as canceled.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using Sollavo.UI.Wpf.UI.Progress;
using SectionProgress = Sollavo.UI.Wpf.UI.Progress.SectionProgress;

namespace Sollavo.Runtime.Printing.ViewModels
{
    /// <summary>
    /// Only DataMember members take part in data contract serialization, so AllJobs,
    /// ShowProgressModal and the wait handle are not carried.
    /// </summary>
    [DataContract]
    public class PrintingProcessEventArgs : System.EventArgs
    {
        public PrintingProcessEventArgs(PrintingEvent printingEvent)
        {
            Event = printingEvent;
        }

        /// <summary>
        /// Event that occured
        /// </summary>
        [DataMember]
        public PrintingEvent Event { get; set; }

        /// <summary>
        /// Currently processing Job
        /// </summary>
        [DataMember]
        public string CurrentJobId { get; set; }

        /// <summary>
        /// All jobs that will be printed.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> AllJobs { get; set; }

        /// <summary>
        /// Items processed so far
        /// </summary>
        [DataMember]
        public int CurrentCount { get; set; }

        /// <summary>
        /// Total items to process
        /// </summary>
        [DataMember]
        public int TotalCount { get; set; }

        /// <summary>
        /// Printing exception message that occurred.
        /// </summary>
        [DataMember]
        public string ErrorMessage { get; set; }

        [DataMember]
        public string Description { get; set; }

        [NonSerialized]
        public System.Threading.ManualResetEvent NotifyProgressLoaded;

        /// <summary>
        /// Indicates whether the PrintingProgress modal should show or not.
        /// </summary>
        public bool ShowProgressModal { get; set; }
    }

    public class PrintingProcessViewModel : ProgressViewModel<PrintingProcessEventArgs>
    {
        private const string JobCancelDescription = "The printing was canceled before it could complete.";
        /// <summary>
        /// False while the cancel-confirmation handler runs, so a Completed event arriving then
        /// does not close the window.
        /// </summary>
        private bool _canCloseProgressWindow;

        public event System.EventHandler<CancelEventArgs> CancelPrintingConfirmationEvent;

        public PrintingProcessViewModel()
        {
            LocationNotDisplayed = false;
            _canCloseProgressWindow = true;
        }

        public bool CloseProgressWindowAfterPrinting { get; set; }

        /// <summary>
        /// An event whose job id matches no section leaves section null. The per-job cases then do
        /// nothing, but the properties are still re-announced and the event forwarded.
        /// </summary>
        protected override void HandleProgressChanged(object sender, System.EventArgs<PrintingProcessEventArgs> e)
        {
            var printingEvent = e.Data;

            var section = Sections.FirstOrDefault(s => s.Name == printingEvent.CurrentJobId);

            switch (printingEvent.Event)
            {
                case PrintingEvent.Started:
                    OverallStatus = OperationStatus.InProgress;

                    //Set up tracking of individual jobs
                    CreateJobSections(printingEvent.AllJobs);

                    // The first job is marked in progress with a placeholder total of 1 until its
                    // OperationStarted supplies the real count.
                    section = Sections.FirstOrDefault();

                    if (section == null)
                        break;

                    section.TotalItems = 1;
                    section.Status = OperationStatus.InProgress;
                    break;

                case PrintingEvent.OperationStarted:
                    if (section == null)
                        break;

                    section.TotalItems = printingEvent.TotalCount;
                    section.Status = OperationStatus.InProgress;
                    Location = e.Data.Description ?? string.Empty;
                    break;

                case PrintingEvent.OperationProgress:
                    if (section == null)
                        break;

                    section.CompletedItems = printingEvent.CurrentCount;
                    section.Status = OperationStatus.InProgress;
                    // Once cancelling has been requested, descriptions no longer replace Location,
                    // so the canceling message stays visible.
                    if (!e.Data.Description.IsNullOrWhiteSpace() && !Cancel)
                        Location = e.Data.Description;
                    break;

                case PrintingEvent.OperationCompleted:
                    if (section == null)
                        break;

                    Location = string.Empty;

                    // Sets section to 100% if items were skipped.
                    if (section.TotalItems == -1)
                        section.TotalItems = section.CompletedItems = 1;

                    if (!printingEvent.ErrorMessage.IsNullOrWhiteSpace())
                    {
                        section.Status = OperationStatus.CompletedWithErrors;
                        // Errors accumulate, each on a new line after any earlier text.
                        section.FailureDescription += System.Environment.NewLine + e.Data.ErrorMessage;
                    }
                    else
                        section.Status = OperationStatus.CompletedSuccessfully;

                    break;

                case PrintingEvent.Completed:
                    Location = string.Empty;
                    // Any section with errors or cancellation makes the whole run count as having
                    // errors.
                    OverallStatus = Sections.Any(s => s.Status == OperationStatus.CompletedWithErrors || s.Status == OperationStatus.CanceledByUser)
                        ? OperationStatus.CompletedWithErrors : OperationStatus.CompletedSuccessfully;

                    // The window closes automatically only when that option is set, no
                    // confirmation is open, and the run succeeded.
                    if (_canCloseProgressWindow && CloseProgressWindowAfterPrinting && OverallStatus != OperationStatus.CompletedWithErrors)
                        ExecuteRequestCloseEvent();
                    break;

                case PrintingEvent.Canceled:
                    Location = string.Empty;
                    // Only a run still in progress is marked canceled. Sections that have already
                    // finished keep their status, and each canceled section keeps any failure text
                    // it already has.
                    if (OverallStatus == OperationStatus.InProgress)
                    {
                        OverallStatus = OperationStatus.CanceledByUser;
                        foreach (var s in Sections.Where(sectionProgress => sectionProgress.Status == OperationStatus.InProgress))
                        {
                            s.Status = OperationStatus.CanceledByUser;
                            // Updating sections' failure description with cancelled job description (if there isn't already one).
                            if (s.FailureDescription.IsNullOrWhiteSpace())
                                s.FailureDescription = JobCancelDescription;
                        }
                    }
                    break;
            }

            UpdateProperties();

            ProgressChangedRaiseEvent(e);
        }

        /// <summary>
        /// Always returns false. Cancel is set only when the confirmation handler sets Cancel on
        /// its args, and calls made after that do nothing.
        /// </summary>
        public override bool CancelOperation()
        {
            if (!Cancel)
            {
                if (CancelPrintingConfirmation())
                {
                    Cancel = true;
                    Location = "Canceling current print job...";
                }
            }

            return false;
        }

        private void CreateJobSections(System.Collections.Generic.Dictionary<string, string> jobs)
        {
            foreach (var job in jobs)
            {
                // A job with an empty description falls back to a generic label, which also feeds
                // the no-pages message.
                var printingDescription = string.IsNullOrEmpty(job.Value) ? "Print pages..." : job.Value;
                    
                Sections.Add(new SectionProgress(job.Key)
                {
                    NotStartedDescription = printingDescription,
                    ProgressDescriptionWithoutSkips = printingDescription,
                    UpToDateDescription = $"No pages were printed for {printingDescription}.",
                    FailureDescription = "",
                });
            }
        }        

        private void UpdateProperties()
        {
            OnPropertyChanged("CurrentAttemptedItems");
            OnPropertyChanged("CurrentTotalItems");
            OnPropertyChanged("CompletionPercentage");
            OnPropertyChanged("Location");

            // Replaces Sections with a new collection holding the same items, giving bindings a
            // new reference before the change notice.
            Sections = new System.Collections.ObjectModel.ObservableCollection<SectionProgress>(Sections);
            OnPropertyChanged("Sections");

            OnPropertyChanged("InProgressLocationDescription");
        }
        /// <summary>
        /// With no subscriber the args stay uncanceled, so nothing is canceled.
        /// </summary>
        private bool CancelPrintingConfirmation()
        {
            _canCloseProgressWindow = false;
            var cancelEventsArgs = new CancelEventArgs();
            CancelPrintingConfirmationEvent?.Invoke(this, cancelEventsArgs);
            _canCloseProgressWindow = true;
            return cancelEventsArgs.Cancel;
        }

        /// <summary>
        /// Fixed texts the progress base reads for titles, headers and descriptions.
        /// </summary>
        public override string ProgressSourceType { get { return "PrintingProgress"; } }
        public override string InProgressTitle { get { return "Printing..."; } }
        public override string CompletedTitle { get { return "Print Results"; } }
        public override string InProgressHeader { get { return "Print Progress"; } }
        public override string CompletedSuccessfullyHeader { get { return "Print Completed Successfully!"; } }
        public override string CompletedWithErrorsHeader { get { return "Print did not complete successfully"; } }
        public override string InProgressLocationDescription { get { return "Processing:"; } }
        public override string CompletedLocationDescription { get { return string.Empty; } }
        public override string InProgressActionDescription { get { return "Printing:"; } }
        public override string CompletedActionDescription { get { return "Printed:"; } }
        public override string CancelDescription { get { return "User canceled the printing before it could complete."; } }
    }
}
