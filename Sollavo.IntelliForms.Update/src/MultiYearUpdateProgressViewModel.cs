/*
 * Turns the updater's progress events into section states on an update progress view. Each event
 * type advances one section's counts or status. The counters and flags held here decide when the
 * download and processing stages count as finished. Download and processing share the base class's
 * error flag, which is cleared the first time each stage starts. Every event, handled or not, ends
 * with the view properties refreshed and the event passed on. When the whole update ends, the
 * overall status shows errors if any section has errors, and completion listeners are notified.
 */
using System;
using System.Linq;
using System.Text;
using Sollavo.Brasaren.Updating;
using Sollavo.Core.Storage;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;
using Sollavo.UI.Wpf.UI;
using Sollavo.UI.Wpf.UI.Progress;

#pragma warning disable 1591
namespace Sollavo.IntelliForms.Update
{
    public class MultiYearUpdateProgressViewModel : UpdateProgressViewModel
    {
        /// <summary>
        /// Counts DownloadItemStarted events; the download stage is finished once at least as many
        /// DownloadSourceCompleted events have arrived.
        /// </summary>
        private int _downloadSources;
        /// <summary>
        /// Set by the first start event of the stage, so the section is marked in progress and the
        /// shared error flag is cleared only once per stage.
        /// </summary>
        private bool _downloadStarted;
        private int _downloadSourcesCompleted;
        private bool _downloadCompleted;
        private bool _processingStarted;
        private int _processingSourcesCompleted;
        private bool _processingCompleted;
        /// <summary>
        /// Counts ProcessItemStarted events and is compared the same way against
        /// ProcessingSourceCompleted events.
        /// </summary>
        private int _processingSources;

        public MultiYearUpdateProgressViewModel(UpdateTypes types) : base(types)
        {
            _downloadSources = 0;
            _downloadStarted = false;
            _downloadSourcesCompleted = 0;
            _downloadCompleted = false;
            _processingStarted = false;
            _processingSourcesCompleted = 0;
            _processingCompleted = false;
        }


        protected override void HandleProgressChanged(object sender, EventArgs<UpdateEventArgs> e)
        {
            var evt = e.Data;
            switch (evt.Event)
            {
                case UpdateEvent.UpdateStarted:
                    OverallStatus = OperationStatus.InProgress;
                    break;
                case UpdateEvent.ConnectManifest:
                    _connectSection.TotalItems = 1;
                    _connectSection.Status = OperationStatus.InProgress;
                    break;
                case UpdateEvent.ConnectManifestSuccess:
                    CompleteSection(_connectSection, evt.Item.Result);
                    break;
                case UpdateEvent.CollectingProgramInfo:
                    _collectProgramInfoSection.TotalItems = 1;
                    _collectProgramInfoSection.Status = OperationStatus.InProgress;
                    break;
                case UpdateEvent.CollectingProgramInfoSuccess:
                    _collectProgramInfoSection.CompletedItems++;
                    _collectProgramInfoSection.Status = evt.Item.Result == UpdateResult.Failed
                        ? OperationStatus.CompletedWithErrors
                        : OperationStatus.CompletedSuccessfully;
                    // An available program update also marks the program-download section
                    // successful at this point.
                    if (evt.Item.Result == UpdateResult.SuccessWithProgramUpdateAvailable )
                    {
                        _downloadProgramUpdateSection.Status = OperationStatus.CompletedSuccessfully;
                    }

                    break;
                case UpdateEvent.StartDownloadingProgramUpdate:
                    _downloadProgramUpdateSection.TotalItems = 1;
                    _downloadProgramUpdateSection.Status = OperationStatus.InProgress;
                    break;
                case UpdateEvent.CompletedDownloadingProgramUpdate:
                    _downloadProgramUpdateSection.CompletedItems++;
                    // Only a success records the update path; a result that is neither success nor
                    // failure leaves the status as it was.
                    if (evt.Item.Result == UpdateResult.Success)
                    {
                        _downloadProgramUpdateSection.Status = OperationStatus.CompletedSuccessfully;
                        ProductUpdatePath = evt.Item.Item;
                        _programUpdateDownloaded = true;
                    }
                    else if (evt.Item.Result == UpdateResult.Failed)
                        _downloadProgramUpdateSection.Status = OperationStatus.CompletedWithErrors;

                    // Cancellation is checked once the program download finishes, so any sections
                    // still in progress are marked canceled.
                    if (Token.IsCancellationRequested)
                    {
                        HandleCancel();
                    }
                    break;
                case UpdateEvent.CollectingInfo:
                    // Each CollectingInfo event adds one expected item, so several collection
                    // steps add up in one section.
                    _collectInfoSection.TotalItems++;
                    _collectInfoSection.Status = OperationStatus.InProgress;
                    break;
                case UpdateEvent.CollectingInfoSuccess:
                    CompleteSection(_collectInfoSection, evt.Item.Result);
                    break;
                case UpdateEvent.UpdateItemsChosen:
                    // The chosen count is added to both the download and processing totals,
                    // because each chosen item is expected to pass through both stages.
                    _downloadSection.TotalItems += evt.Item.Count;
                    _processSection.TotalItems += evt.Item.Count;
                    break;
                case UpdateEvent.DownloadItemStarted:
                    _downloadSources++;
                    if (!_downloadStarted)
                    {
                        _downloadStarted = true;
                        _downloadSection.Status = OperationStatus.InProgress;
                        _sectionHasErrors = false;
                    }
                    break;
                case UpdateEvent.DownloadItemCompleted:
                    // Any non-success item result flags errors here, while processing flags only
                    // SuccessWithErrors.
                    if (evt.Item.Result != UpdateResult.Success)
                        _sectionHasErrors = true;
                    _downloadSection.CompletedItems++;
                    break;
                case UpdateEvent.DownloadSourceCompleted:
                    // A source that ends failed (its update threw) marks the section failed.
                    if (evt.Item.Result != UpdateResult.Success)
                        _sectionHasErrors = true;
                    _downloadSourcesCompleted++;
                    // Example: after three DownloadItemStarted events, the third
                    // DownloadSourceCompleted brings the count to 3 ≥ 3, and the section status is
                    // then set from the error flag.
                    if (_downloadSourcesCompleted >= _downloadSources)
                    {
                        _downloadCompleted = true;
                        _downloadSection.Status = _sectionHasErrors
                            ? OperationStatus.CompletedWithErrors
                            : OperationStatus.CompletedSuccessfully;
                    }

                    break;
                case UpdateEvent.ProcessItemStarted:
                    if (!_processingStarted)
                    {
                        _processingStarted = true;
                        _processSection.Status = OperationStatus.InProgress;
                        _sectionHasErrors = false;
                    }

                    // Counted after the first-start check, so the counter still rises on the first
                    // event.
                    _processingSources++;
                    break;
                case UpdateEvent.ProcessItemCompleted:
                    if (evt.Item.Result == UpdateResult.SuccessWithErrors)
                    {
                        _sectionHasErrors = true;
                    }
                    _processSection.CompletedItems++;
                    // Example: with a total of 4, a fifth completion raises the total to 5, so
                    // completed never exceeds total.
                    if (_processSection.CompletedItems > _processSection.TotalItems)
                        _processSection.TotalItems = _processSection.CompletedItems;
                    break;
                case UpdateEvent.ProcessingSourceCompleted:
                    if (evt.Item.Result != UpdateResult.Success)
                        _sectionHasErrors = true;
                    _processingSourcesCompleted++;
                    if (_processingSourcesCompleted >= _processingSources)
                    {
                        _processingCompleted = true;
                        _processSection.Status = _sectionHasErrors
                            ? OperationStatus.CompletedWithErrors
                            : OperationStatus.CompletedSuccessfully;
                    }
                    break;
                case UpdateEvent.UpdateCompleted:
                    // If a stage has started but not finished, completion is put off. The switch
                    // exits, but properties are still refreshed and the event is still forwarded.
                    if ((_downloadStarted && !_downloadCompleted) ||
                        (_processingStarted && !_processingCompleted))
                        break;

                    // Unavailable forms get their own section, which lists one form name per line
                    // and is always marked with errors. It is added before the overall status is
                    // worked out, so it counts toward that status.
                    if (UnavailableForms != null && UnavailableForms.Any())
                    {
                        _unavailableFormsSection.TotalItems = UnavailableForms.Count();
                        _unavailableFormsSection.CompletedItems = _unavailableFormsSection.TotalItems;
                        var formsBuilder = new StringBuilder();
                        foreach (var unavailableForm in UnavailableForms)
                        {
                            var formName = unavailableForm.Metadata.GetValue(FormMasterMetadata.FormName).AsString;
                            formsBuilder.AppendLine(formName);
                        }
                        _unavailableFormsSection.FailureDescription = formsBuilder.ToString().TrimEnd();
                        _unavailableFormsSection.Status = OperationStatus.CompletedWithErrors;
                        Sections.Add(_unavailableFormsSection);
                    }
                    this.OverallStatus = Sections.Any(s => s.Status == OperationStatus.CompletedWithErrors) ? OperationStatus.CompletedWithErrors : OperationStatus.CompletedSuccessfully;
                    CheckForProgramUpdates();
                    InvokeUpdateCompletedEvent();
                    break;
                case UpdateEvent.UpdateCancelled:
                    HandleCancel();
                    break;
                default:
                    break;
            }
            UpdateProperties();
            ProgressChangedRaiseEvent(e);
        }

        /// <summary>
        /// A step's result: a success counts as a completed item, anything else marks the section
        /// completed with errors.
        /// </summary>
        private static void CompleteSection(SectionProgress section, UpdateResult result)
        {
            // On failure CompletedItems is not raised, so the section shows fewer items done than
            // its total.
            if (result == UpdateResult.Success)
            {
                section.CompletedItems++;
                section.Status = OperationStatus.CompletedSuccessfully;
            }
            else
            {
                section.Status = OperationStatus.CompletedWithErrors;
            }
        }

        private void HandleCancel()
        {
            OverallStatus = OperationStatus.CanceledByUser;
            // Only sections still in progress become canceled; finished sections keep their
            // result.
            foreach (var section in Sections.Where(section => section.Status == OperationStatus.InProgress))
            {
                section.Status = OperationStatus.CanceledByUser;
            }
        }
    }
}
#pragma warning restore 1591
