using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Sollavo.Brasaren.Updating;
using Sollavo.Core.Storage;
using Sollavo.UI.Wpf.UI.Progress;

#pragma warning disable 1591
namespace Sollavo.IntelliForms.Update
{
    /// <summary>
    /// The progress dialog's model of an update run: one section per stage of the update types
    /// asked for. Derived models turn the facilitator's events into section counts and statuses.
    /// </summary>
    public abstract class UpdateProgressViewModel : ProgressViewModel<UpdateEventArgs>
    {
        protected readonly SectionProgress _connectSection;
        protected readonly SectionProgress _collectProgramInfoSection;
        protected readonly SectionProgress _downloadProgramUpdateSection;
        protected readonly SectionProgress _collectInfoSection;
        protected readonly SectionProgress _downloadSection;
        protected readonly SectionProgress _processSection;
        protected readonly SectionProgress _unavailableFormsSection;

        /// <summary>
        /// Set once the program installer has been downloaded; the dialog then offers to continue
        /// with it.
        /// </summary>
        protected bool _programUpdateDownloaded;

        /// <summary>
        /// Shared by the download and processing sections: set when an item of the running section
        /// fails.
        /// </summary>
        protected bool _sectionHasErrors;

        private readonly UpdateTypes _types;

        protected UpdateProgressViewModel(UpdateTypes types)
        {
            _types = types;
            UnavailableForms = new List<IStoredItemDescriptor>();

            _collectProgramInfoSection = Section("Checking for a program update", "Program information: {0} of {1}", "The program is up-to-date.");
            _downloadProgramUpdateSection = Section("Downloading the program update", "Program update: {0} of {1}", "No program update is needed.");
            _connectSection = Section("Connecting to the update server", "Connected: {0} of {1}", "Connected.");
            _collectInfoSection = Section("Collecting forms information", "Forms information: {0} of {1}", "Forms information collected.");
            _downloadSection = Section("Downloading forms", "Downloaded {0} of {1} forms", "The forms are up-to-date.");
            _processSection = Section("Processing forms", "Processed {0} of {1} forms", "The forms are up-to-date.");
            _unavailableFormsSection = Section("Unavailable forms", "{1} forms used are not available at this time", "");

            if (types.HasFlag(UpdateTypes.Application))
            {
                Sections.Add(_collectProgramInfoSection);
                Sections.Add(_downloadProgramUpdateSection);
            }
            if (types.HasFlag(UpdateTypes.Forms))
            {
                Sections.Add(_connectSection);
                Sections.Add(_collectInfoSection);
                Sections.Add(_downloadSection);
                Sections.Add(_processSection);
            }
        }

        private static SectionProgress Section(string name, string progressDescription, string upToDateDescription)
        {
            return new SectionProgress(name)
            {
                NotStartedDescription = "Waiting",
                UpToDateDescription = upToDateDescription,
                ProgressDescriptionWithoutSkips = progressDescription,
                ProgressDescriptionWithSkips = progressDescription + " ({2} skipped)"
            };
        }

        /// <summary>
        /// Forms in use that the update server does not offer.
        /// </summary>
        public List<IStoredItemDescriptor> UnavailableForms { get; private set; }

        /// <summary>
        /// The downloaded program installer, started when the application closes.
        /// </summary>
        public string ProductUpdatePath { get; protected set; }

        /// <summary>
        /// Raised when the whole update has completed.
        /// </summary>
        public event EventHandler<EventArgs> UpdateCompletedEvent;

        protected void InvokeUpdateCompletedEvent()
        {
            UpdateCompletedEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// With a program update downloaded, closing goes through DialogClosedEvent so the
        /// installer can be taken up.
        /// </summary>
        protected void CheckForProgramUpdates()
        {
            if (_programUpdateDownloaded)
            {
                CanExecuteDialogClosedEvent = true;
            }
            OnPropertyChanged(nameof(ButtonText));
        }

        /// <summary>
        /// Announces the values computed from the sections after they have changed.
        /// </summary>
        protected void UpdateProperties()
        {
            // The sections do not notify; a new collection makes the dialog read them again.
            Sections = new ObservableCollection<SectionProgress>(Sections);
            OnPropertyChanged(nameof(Sections));
            OnPropertyChanged(nameof(CurrentCompletedItems));
            OnPropertyChanged(nameof(CurrentAttemptedItems));
            OnPropertyChanged(nameof(CurrentTotalItems));
            OnPropertyChanged(nameof(CompletionPercentage));
            OnPropertyChanged(nameof(ButtonText));
        }

        public override string ButtonText => OverallComplete && _programUpdateDownloaded && OverallStatus != OperationStatus.CanceledByUser
            ? "_Continue"
            : base.ButtonText;

        private string What => _types == UpdateTypes.Application ? "Program Update" : _types.HasFlag(UpdateTypes.Application) ? "Program and Forms Update" : "Forms Update";

        public override string InProgressTitle => What;
        public override string CompletedTitle => What + " Complete";
        public override string InProgressHeader => "Updating, please wait...";
        public override string CompletedSuccessfullyHeader => _programUpdateDownloaded
            ? "The program update has been downloaded. Click Continue to close the program and install it."
            : "The update completed successfully.";
        public override string CompletedWithErrorsHeader => "The update did not complete.";
        public override string InProgressLocationDescription => "Update server:";
        public override string CompletedLocationDescription => "Update server:";
        public override string InProgressActionDescription => "Checking for updates";
        public override string CompletedActionDescription => "Done";
        public override string CancelDescription => "The update was cancelled.";
    }
}
#pragma warning restore 1591
