/*
 * Base view model for a progress dialog. It owns a cancellation source whose Token the running
 * operation observes, and an EventProgress<T> whose reports reach the derived class through
 * HandleProgressChanged. OverallStatus drives every status-dependent title, description, button
 * text and completion flag, and setting it re-announces those properties so bindings refresh. The
 * dialog calls CancelOperation, checks OverallComplete and CanExecuteDialogClosedEvent, and
 * listens to RequestClose, which derived classes raise through ExecuteRequestCloseEvent. The item
 * counts and percentage are read from the section currently in progress, or from the last section
 * once none is.
 */
namespace Sollavo.UI.Wpf.UI.Progress
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading;
    using System.Windows.Controls.Primitives;
    using Sollavo.Core;
    using Sollavo.Core.Model;


    public abstract class ProgressViewModel<T> : StandardDialogViewModel, IProgressViewModel<T>
    {
        /// <summary>
        /// Subscribed in the constructor, so every report made through EventProgress ends up in the
        /// derived HandleProgressChanged.
        /// </summary>
        protected readonly EventProgress<T> Progress = new EventProgress<T>();
        /// <summary>
        /// One source for the life of the view model; once cancelled it cannot be reset, so Cancel
        /// and Token stay cancelled.
        /// </summary>
        private readonly CancellationTokenSource _cancelSource = new CancellationTokenSource();
        private ICollection<ButtonBase> _secondaryButtons;
        private string _location;
        private OperationStatus _overallStatus;

        /// <summary>
        /// Raised by ExecuteRequestCloseEvent; ProgressDialog subscribes to it and closes its
        /// window.
        /// </summary>
        public EventHandler<EventArgs> RequestClose;

        //This should be set by any derived class to true if the Close button is clicked, and the derived class has a subscriber to
        //it's DialogClosedEvent that will officially close the dialog (that way, it can be aborted by setting e.Cancel to true)
        public bool CanExecuteDialogClosedEvent;
        public abstract string InProgressTitle { get; }
        public abstract string CompletedTitle { get; }
        public abstract string InProgressHeader { get; }
        public abstract string CompletedSuccessfullyHeader { get; }
        public abstract string CompletedWithErrorsHeader { get; }
        public abstract string InProgressLocationDescription { get; }
        public abstract string CompletedLocationDescription { get; }
        public abstract string InProgressActionDescription { get; }
        public abstract string CompletedActionDescription { get; }
        public abstract string CancelDescription { get; }
        protected abstract void HandleProgressChanged(object sender, EventArgs<T> e);

        protected ProgressViewModel()
        {
            OverallStatus = OperationStatus.NotStarted;
            Sections = new ObservableCollection<SectionProgress>();
            Progress.ProgressChanged += HandleProgressChanged;
            _location = string.Empty;
        }

        #region Public
        public ObservableCollection<SectionProgress> Sections { get; set; }

        public OperationStatus OverallStatus
        {
            get => _overallStatus;
            // Raises a change for every property computed from the status, even when the value is
            // unchanged; a new status-dependent property must be added to this list or its binding
            // will show stale text.
            set
            {
                _overallStatus = value;
                OnPropertyChanged(nameof(OverallStatus));
                OnPropertyChanged(nameof(Title));
                OnPropertyChanged(nameof(CurrentProgress));
                OnPropertyChanged(nameof(LocationDescription));
                OnPropertyChanged(nameof(ActionDescription));
                OnPropertyChanged(nameof(ButtonText));
                OnPropertyChanged(nameof(OverallComplete));
                OnPropertyChanged(nameof(OverallCompleteWithFaults));
            }
        }

        /// <summary>
        /// CompletedSuccessfully, CompletedWithErrors and CanceledByUser count as complete; any
        /// other status, such as NotStarted or InProgress, does not.
        /// </summary>
        public bool OverallComplete => OverallStatus == OperationStatus.CompletedSuccessfully || OverallStatus == OperationStatus.CompletedWithErrors || OverallStatus == OperationStatus.CanceledByUser;

        /// <summary>
        /// A user cancel counts as a faulted completion, like an error.
        /// </summary>
        public bool OverallCompleteWithFaults => OverallStatus == OperationStatus.CompletedWithErrors || OverallStatus == OperationStatus.CanceledByUser;

        public bool LocationNotDisplayed { get; protected set; }

        /// <summary>
        /// Reads from the first section marked InProgress; when none is, it falls back to the last
        /// section, so after all sections finish the final section's numbers are shown; with a null
        /// or empty list the result is 0.
        /// </summary>
        public int CurrentCompletedItems
        {
            get
            {
                if (Sections == null || !Sections.Any())
                {
                    return 0;
                }

                foreach (SectionProgress section in Sections)
                {
                    if (section.Status == OperationStatus.InProgress)
                    {
                        return section.CompletedItems;
                    }
                }

                return Sections.Last().CompletedItems;
            }

            // Writes to every section marked InProgress, not just the first, and does nothing when
            // no section is in progress.
            set
            {
                if (Sections == null || !Sections.Any())
                {
                    return;
                }

                foreach (SectionProgress section in Sections)
                {
                    if (section.Status == OperationStatus.InProgress)
                    {
                        section.CompletedItems = value;
                    }
                }
            }
        }

        public int CurrentAttemptedItems
        {
            get
            {
                if (Sections == null || !Sections.Any())
                {
                    return 0;
                }

                foreach (SectionProgress section in Sections)
                {
                    if (section.Status == OperationStatus.InProgress)
                    {
                        return section.AttemptedItems;
                    }
                }

                return Sections.Last().AttemptedItems;
            }
        }

        public int CurrentTotalItems
        {
            get
            {
                if (Sections == null || !Sections.Any())
                {
                    return 0;
                }

                foreach (SectionProgress section in Sections)
                {
                    if (section.Status == OperationStatus.InProgress)
                    {
                        return section.TotalItems;
                    }
                }

                return Sections.Last().TotalItems;
            }
        }

        public string Title => OverallComplete ? CompletedTitle : InProgressTitle;

        public virtual string ProgressSourceType => "Default";

        /// <summary>
        /// A user cancel shows the same header as completion with errors.
        /// </summary>
        public string CurrentProgress => OverallComplete
                                           ? (OverallStatus == OperationStatus.CompletedSuccessfully ? CompletedSuccessfullyHeader : CompletedWithErrorsHeader)
                                           : InProgressHeader;

        /// <summary>
        /// For example, 7 attempted of 9 total gives floor(700 / 9) = 77 and "77%"; a total of 0
        /// shows "100%" instead of dividing by zero. Each Current* getter scans the sections again.
        /// </summary>
        public string CompletionPercentage
        {
            get
            {
                // Added CurrentTotalItems != 0, because otherwise we'd throw an exception. If the user
                // was just informed there was an error, it caused a second exception to pop up, which is bad.
                double completionPercentage = 100;
                if (CurrentTotalItems != 0)
                {
                    completionPercentage = Math.Floor((CurrentAttemptedItems * 100.0) / CurrentTotalItems);
                }

                return $"{completionPercentage:0}%";
            }
        }

        public string LocationDescription => OverallComplete ? CompletedLocationDescription : InProgressLocationDescription;

        public string Location
        {
            get => _location;
            set
            {
                _location = value;
                OnPropertyChanged(nameof(Location));
            }
        }

        public string ActionDescription => OverallComplete ? CompletedActionDescription : InProgressActionDescription;

        /// <summary>
        /// The underscore marks the keyboard access key in WPF.
        /// </summary>
        public virtual string ButtonText => OverallComplete ? "_Close" : "_Cancel";

        public virtual bool ButtonEnabled => true;

        public virtual bool FinishedMessageVisible => false;

        public virtual string FinishedMessage => string.Empty;

        protected void ExecuteRequestCloseEvent()
        {
            RequestClose?.Invoke(this, EventArgs.Empty);
        }

        #region DialogClosedEvent

        public event EventHandler<Sollavo.Core.Model.CancelEventArgs<bool>> DialogClosedEvent;

        /// <summary>
        /// Initiates the DialogClosedEvent(), and returns the Item value of the event arguments.
        /// </summary>
        /// <returns>
        ///     The Item value set by the subscribers of DialogClosedEvent.
        /// </returns>
        public bool ExecuteDialogClosedEvent()
        {
            // Because there is no repeating this "once"
            CanExecuteDialogClosedEvent = false;
            // The flag is cleared before the handlers run, so the event is raised at most once per
            // arming and the dialog's next close attempt goes through; the result is whatever the
            // subscribers left in Item.
            var handler = DialogClosedEvent;
            var e = new Sollavo.Core.Model.CancelEventArgs<bool>();
            handler?.Invoke(this, e);
            return e.Item;
        }
        #endregion

        #region Cancel
        /// <summary>
        /// Only a true value has an effect; cancellation is one-way, and setting false afterwards
        /// leaves it cancelled.
        /// </summary>
        public bool Cancel
        {
            get => _cancelSource.IsCancellationRequested;
            set
            {
                if (value && !_cancelSource.IsCancellationRequested)
                {
                    _cancelSource.Cancel();
                }
            }
        }

        /// <summary>
        /// The base class always accepts the cancel; an override that returns false keeps
        /// ProgressDialog open and leaves the operation running.
        /// </summary>
        public virtual bool CancelOperation()
        {
            Cancel = true;
            return true;
        }
        #endregion

        #region IProgress<T>
        public event EventHandler<EventArgs<T>> ProgressChanged;
        protected void ProgressChangedRaiseEvent(EventArgs<T> e)
        {
            ProgressChanged.RaiseEvent(this, e);
        }
        #endregion
        #endregion // Public

        #region Interface
        public CancellationToken Token => _cancelSource.Token;
        public IProgressWithEvent<T> EventProgress => Progress;
        /// <summary>
        /// Grows 20 units per section, e.g. 3 sections give 360; Sections must be non-null here.
        /// </summary>
        public int InitialHeight => 300 + (20 * Sections.Count);

        public ICollection<ButtonBase> SecondaryButtons
        {
            // The list is created on first access and the same instance is returned afterwards, so
            // buttons added by callers are kept.
            get
            {
                if (_secondaryButtons == null)
                {
                    _secondaryButtons = new List<ButtonBase>();
                }

                return _secondaryButtons;
            }
        }
        #endregion
    }
}
