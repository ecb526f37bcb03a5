/*
 * Sends print jobs either to a Windows print queue through an XPS document writer or to a PDF
 * file, and builds XPS-based print previews. The public entry points wrap documents in IPrintJob
 * objects and hand them to the private PrintJobsAsync, which runs the whole batch on a dedicated
 * STA task scheduler, reports progress to an IProgressViewModel and waits for each job in turn.
 * Each job is gated by the Printing event: a handler must call the event args' Callback, which
 * then routes the job to PrintJobToPdf or PrintJobToPrinter. Completion flows back through
 * ReportPrintingCompleted and PrintingCompletedAction. A PrintingCompleted handler's callback is
 * what releases the batch loop for the next job and disposes the finished job.
 */
using Sollavo.Core;
using System;
using System.IO;
using System.IO.Packaging;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using Sollavo.Core.Model;
using Sollavo.Core.Layout;
using Sollavo.Runtime.Printing.ViewModels;
using Sollavo.Runtime.Printing.UI;
using Sollavo.Runtime.Presentation.Rendering;
using Sollavo.Runtime.Presentation.Rendering.Standard;
using Sollavo.Runtime.Printing.Models;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Printing.Services;
using Sollavo.Runtime.Printing.Properties;
using Sollavo.Runtime.Windows;
using Sollavo.UI.Wpf.UI;
using Gibraltar.Agent;
using Sollavo.UI.Wpf.UserInput;
using System.Reactive.Disposables;
using System.Threading.Tasks.Schedulers;
using System.Windows.Documents.Serialization;

namespace Sollavo.Runtime.Printing.Services
{
    public partial class PrintServices : IPrintServices, IDisposable
    {
        /// <summary>
        /// Bitwise complement of the listed statuses, so it holds every PrintQueueStatus flag that
        /// is not in the list. ANDing a queue status with it gives a non-zero result only when some
        /// flag outside the list is set.
        /// </summary>
        private const PrintQueueStatus InvalidQueueStatuses =
                ~(PrintQueueStatus.Paused
                | PrintQueueStatus.PendingDeletion
                | PrintQueueStatus.PaperOut
                | PrintQueueStatus.ManualFeed
                | PrintQueueStatus.IOActive
                | PrintQueueStatus.Printing
                | PrintQueueStatus.Waiting
                | PrintQueueStatus.Initializing
                | PrintQueueStatus.WarmingUp
                | PrintQueueStatus.TonerLow
                | PrintQueueStatus.UserIntervention
                | PrintQueueStatus.PowerSave);

        /// <summary>
        /// Raised once per job before any output is produced. The job only moves on when a handler
        /// invokes the event args' Callback; passing cancelled = true ends the job without printing
        /// it.
        /// </summary>
        public event EventHandler<PrintingEventArgs> Printing;
        public event EventHandler<PrintingEventArgs> PrintingCompleted;
        /// <summary>
        /// Raised when a batch starts without a caller-supplied progress view model. A handler must
        /// set Item, or RaiseShowProgressDialog throws.
        /// </summary>
        public event EventHandler<CancelEventArgs<IProgressViewModel<PrintingProcessEventArgs>>> ShowProgressDialog;

        /// <summary>
        /// Kept so that Dispose(bool) can drop it; the constructor calls it once to fill
        /// _queueManager.
        /// </summary>
        private Func<IQueueManager> _queueManagerFactory;
        private readonly IPrintPreferences _printPreferences;
        /// <summary>
        /// Source of every device and queue lookup in this class. It is null when the first
        /// constructor receives null and no factory is given.
        /// </summary>
        private IQueueManager _queueManager;
        /// <summary>
        /// Print batches run here instead of on the UI thread. Because the scheduler is created
        /// with a single thread, batches started by separate calls run one after another.
        /// </summary>
        private readonly StaTaskScheduler _staTaskScheduler = new StaTaskScheduler(1, nameof(PrintServices));
        private bool _disposed;

        /// <summary>
        /// Connect receives this instance before the factory constructor below has assigned its
        /// fields, so Connect runs while _queueManager may still be null.
        /// </summary>
        public PrintServices(IQueueManager queueManager, IPrintProgressPresenter printProgressPresenter)
        {
            _queueManager = queueManager;
            printProgressPresenter?.Connect(this);
        }

        /// <summary>
        /// Chains to the other constructor with a null queue manager, then replaces it with the
        /// factory's result when a factory is given.
        /// </summary>
        public PrintServices(Func<IQueueManager> queueManagerFactory, IPrintPreferences printPreferences, IPrintProgressPresenter printProgressPresenter)
            : this(null as IQueueManager, printProgressPresenter)
        {
            _queueManagerFactory = queueManagerFactory;
            _printPreferences = printPreferences;
            if (_queueManagerFactory != null)
            {
                _queueManager = _queueManagerFactory();
            }
        }

        ~PrintServices()
        {
            // Only the _disposed flag is touched on this path; the scheduler is disposed only
            // through the public Dispose or Dispose(true).
            this.Dispose(false);
        }

        public IQueueManager QueueManager => _queueManager;

        public bool HasDefaultDevice()
        {
            return this.GetApplicationDevice() != null;
        }

        /// <summary>
        /// Resolves the printer in a fixed order: the remembered printer (only when both its UNC
        /// and display names are non-blank and the queue manager finds it), then the queue
        /// manager's default, then the first listed device, else null.
        /// </summary>
        public IPrintDevice GetApplicationDevice()
        {
            IPrintDevice preferredPrintDevice = null;
            if (_printPreferences != null
                && !string.IsNullOrWhiteSpace(_printPreferences.LastSelectedPrinterDisplayName)
                && !string.IsNullOrWhiteSpace(_printPreferences.LastSelectedPrinter))
            {
                preferredPrintDevice =
                    GetDevice(_printPreferences.LastSelectedPrinter, _printPreferences.LastSelectedPrinterDisplayName);
            }

            // Each ?? falls through only on null. For example, if the remembered printer is gone
            // and there is no default, the first device from GetDevices() is returned.
            return preferredPrintDevice ??
                   _queueManager.GetDefaultDevice() ??
                   _queueManager.GetDevices().FirstOrDefault();
        }

        /// <summary>
        /// Unlike GetDevice, this passes empty or null names straight to the queue manager without
        /// checking them.
        /// </summary>
        public bool HasDevice(string uncName, string displayName)
        {
            return _queueManager.GetDevice(uncName, displayName) != null;
        }

        public IPrintDevice GetDevice(string uncName, string displayName)
        {
            // Both names are required. If either one is null or empty, the result is null without
            // asking the queue manager.
            if(!String.IsNullOrEmpty(uncName) && !String.IsNullOrEmpty(displayName))
                return _queueManager.GetDevice(uncName, displayName);

            return null;
        }

        public IList<IPrintDevice> GetLocalPrintDevices()
        {
            return _queueManager.GetDevices().ToList();
        }

        /// <summary>
        /// Prints on the device chosen by GetApplicationDevice with no explicit settings. Like the
        /// overload below, it returns as soon as the batch is queued.
        /// </summary>
        public void PrintPages(IDocumentPaginator document,
            string titleOfPrintJob)
        {
            this.PrintPages(document, this.GetApplicationDevice(), null, titleOfPrintJob);
        }

        public void PrintPages(IDocumentPaginator document,
                               IPrintDevice printer,
                               IPrintSettings settings,
                               string titleOfPrintJob)
        {

            // The job name is prefixed only when printer.IsMelrilixPrinter() holds;
            // TitleOfPrintJob keeps the plain title. printer is dereferenced here, so it must be
            // non-null.
            PrintJob job = new PrintJob {
                DocumentPaginator = document,
                PrintDevice = printer,
                Settings = settings,
                RequiresSynchronousWrite = false,
                TitleOfPrintJob = titleOfPrintJob,
                PrintJobName = printer.IsMelrilixPrinter() ? "BRASARENNextGen_" + titleOfPrintJob : titleOfPrintJob
            };
            // Runs as a one-job batch and shows the progress dialog obtained through
            // ShowProgressDialog.
            this.PrintJobs(new List<IPrintJob> {
                job
            });
        }

        /// <summary>
        /// Returns right away. The Task from PrintJobsAsync is dropped, so callers get no signal
        /// when the printing finishes or fails.
        /// </summary>
        public void PrintJobs(IEnumerable<IPrintJob> jobs)
        {
            this.PrintJobsAsync(jobs, CancellationToken.None, true, null, null);
        }

        public void PrintJob(IPrintJob job, IProgressViewModel<PrintingProcessEventArgs> progress)
        {
            // A null progress makes PrintJobsAsync request a progress dialog through
            // ShowProgressDialog. In that case the dialog's token controls cancellation.
            this.PrintJobsAsync(new[] { job }, progress?.Token ?? CancellationToken.None, true, null, null, progress);
        }

        /// <summary>
        /// Fire-and-forget variant. callback runs after each job's completion chain, and onCancel
        /// runs when the loop stops before a job because of cancellation.
        /// </summary>
        public void PrintJobsAsync(IEnumerable<IPrintJob> jobs,
                                   CancellationToken token,
                                   Action<IPrintJob> callback = null,
                                   Action onCancel = null)
        {
            PrintJobsAsync(jobs, token, true, callback, onCancel);
        }

        /// <summary>
        /// progress must be non-null, because its Token is read here.
        /// </summary>
        public Task<IEnumerable<IPrintJob>> PrintJobsAsync(IEnumerable<IPrintJob> jobs, IProgressViewModel<PrintingProcessEventArgs> progress,
            Action<IPrintJob> callback = null, Action onCancel = null)
        {
            // ContinueWith without options runs whether the batch finished, faulted or was
            // cancelled. The returned task therefore completes with the original jobs in every
            // case, and any exception stays on the inner task.
            return PrintJobsAsync(jobs, progress.Token, true, callback, onCancel, progress)
                .ContinueWith(t => jobs);
        }

        /// <summary>
        /// Wraps a bare paginator in a throwaway PrintJob that has no device or settings. Its
        /// non-empty CopyName only matters for labelling.
        /// </summary>
        public FixedDocumentSequence CreatePrintPreview(IDocumentPaginator documentPaginator)
        {
            return CreatePrintPreview(new PrintJob
            {
                CopyName = "Custom Copy",
                DocumentPaginator = documentPaginator
            });
        }

        /// <summary>
        /// Shows the printer selection dialog modally. It returns true once a job has been queued,
        /// not when it has been printed, and false if the dialog is dismissed or no device was
        /// selected.
        /// </summary>
        public bool PrintDocument(IEnumerable<IPrintableItemBase> printableItems, string description)
        {
            var viewModel = new ChangePrinterViewModel(_printPreferences, _queueManager);

            var dialog = new ChangePrinterDialog(viewModel);

            if (dialog.ShowDialog() == true)
            {
                var printDevice = viewModel.SelectedDevice;

                // The dialog can be confirmed without a usable device. The user is told and
                // nothing is queued.
                if (printDevice == null)
                {
                    SimpleMessage.ShowDialog(
                        Application
                            .Current
                            ?.GetCurrentActiveWindow(),
                        description,
                        "There was an error initializing the printer. Please check your printer’s status.",
                        contentIcon: SollavoDialogIcons.Information);

                    return false;
                }

                var printDocument = new PrintableItemPaginator(printableItems, description, false);

                IPrintJob printJob = new PrintJob {
                    DocumentPaginator = printDocument,
                    RequiresSynchronousWrite = false,
                    TitleOfPrintJob = description,
                    PrintDevice = printDevice
                };

                // A null progress makes the batch show its own progress dialog through
                // ShowProgressDialog.
                this.PrintJob(printJob, null);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Raises Printing for one job and defers all real work to the Callback that a handler
        /// invokes. Without a Printing subscriber or a Callback call, the job never reaches
        /// PrintJobToPdf or PrintJobToPrinter, and the batch loop keeps waiting.
        /// </summary>
        private void PrintJobInternal(IPrintJob job, IProgressViewModel<PrintingProcessEventArgs> progress, Action<IPrintJob, bool> onCompleteCallback)
        {
            // The cancelled branch reports OperationCompleted with the cancel message and marks
            // this job cancelled. The other branch opens an operation with TotalCount -1, because
            // the page count is known only after pagination.
            var eventArgs = new PrintingEventArgs(job)
            {
                ProgressViewModel = progress,
                Callback = (sender, cancelled) =>
                {
                    // The document cannot be printed. Abort the all jobs
                    if (cancelled)
                    {
                        ReportPrintingProgress(progress, new PrintingProcessEventArgs(PrintingEvent.OperationCompleted)
                        {
                            CurrentJobId = job.Id,
                            ErrorMessage = Resources.PrintDocumentCanceled
                        });

                        // jobCancelled is true here but allJobsCancelled keeps its default false.
                        // That is the value later passed to the batch's completion callback.
                        PrintingCompletedAction(job, DateTime.Now, onCompleteCallback, progress, true);
                    }
                    else
                    {
                        ReportPrintingProgress(progress, new PrintingProcessEventArgs(PrintingEvent.OperationStarted)
                        {
                            CurrentJobId = job.Id,
                            Description = Resources.PrinterInitMessage,
                            TotalCount = -1 // Unknown in advance
                        });

                        // When printing to a virtual pdf printer we do not require an STA thread
                        if (job.PrintDevice.IsVirtualPdfInternalPrinter())
                        {
                            // The PDF path runs on the thread that invoked Callback and marshals
                            // only its WPF work to the dispatcher. This lets its page loop block
                            // without freezing the UI.
                            PrintJobToPdf(job, progress, onCompleteCallback);
                        }
                        else
                        {
                            // Continue printing on the UI thread which is STA and needed for XPSDocumentWrite
                            Application.Current.Dispatcher.Invoke(() =>  PrintJobToPrinter(job, progress, onCompleteCallback));
                        }

                    }
                }
            };

            // The UI thread must be free to service the Dispatcher.Invoke calls that the callback
            // makes.
            Printing?.RaiseEvent(this, eventArgs);
        }

        /// <summary>
        /// Private batch driver behind every public print entry point. A null or empty job list
        /// yields a completed task without raising any events.
        /// </summary>
        private Task PrintJobsAsync(IEnumerable<IPrintJob> jobs, CancellationToken token, bool waitAllJobsComplete = true, Action<IPrintJob> callback = null, Action onCancel = null, IProgressViewModel<PrintingProcessEventArgs> progressViewModel = null)
        {
            if (jobs == null)
            {
                return Task.CompletedTask;
            }

            var allJobs = jobs.ToList();

            if (allJobs.Count == 0)
            {
                return Task.CompletedTask;
            }

            // Without a caller-supplied view model, a dialog is requested synchronously on the
            // calling thread, and its token replaces the token that was passed in.
            if (progressViewModel == null)
            {
                progressViewModel = RaiseShowProgressDialog().Item;
                token = progressViewModel.Token;
            }

            // token is also given to StartNew, so a token that is cancelled before the task starts
            // prevents the batch from running at all.
            return Task.Factory.StartNew(() =>
            {
                // It must be in non-signaled state
                var notifyOneJobCompletedEvent = new ManualResetEvent(false);
                var notifyStartProgressLoaded = new ManualResetEvent(false);
                var cancelAllPrinting = false;
                // Invoked at the end of each job's completion chain. Setting the event releases
                // the WaitOne below, and cancelled, which is the allJobsCancelled flag from
                // PrintingCompletedAction, stops the remaining jobs.
                Action<IPrintJob, bool> onCompleteActionCallback = (printJob, cancelled) =>
                {
                    if (callback != null)
                    {
                        callback(printJob);
                    }
                    // Set the (internal) job status to signaled
                    notifyOneJobCompletedEvent.Set();
                    cancelAllPrinting = cancelled;
                };

                // Send started event to UI thread
                ReportPrintingProgress(progressViewModel, new PrintingProcessEventArgs(PrintingEvent.Started)
                {
                    AllJobs = CreateJobsProgressDictionary(allJobs),
                    NotifyProgressLoaded = notifyStartProgressLoaded,
                    ShowProgressModal = waitAllJobsComplete
                });

                // Suspend the task as it helps to ensure that progress is visible on the screen
                // Another way is to workaround in the ProgressPresenter class but this is the quickest way
                // When working with mutipe jobs this delay prevents reopening the modal when one job is done
                // and the next one is processed as we already had the modal.
                notifyStartProgressLoaded.WaitOne();
                // WaitOne blocks until the progress UI signals NotifyProgressLoaded. If nothing
                // ever sets it, the batch never starts.
                Thread.Sleep(1000);

                // Jobs run strictly one at a time in list order, because each iteration waits for
                // the previous job's completion callback.
                foreach (var job in allJobs)
                {
                    // Cancellation is checked only between jobs. A job already in progress is
                    // stopped through the token registration inside PrintJobToPdf or
                    // PrintJobToPrinter.
                    if (token.IsCancellationRequested || cancelAllPrinting)
                    {
                        ReportPrintingProgress(progressViewModel, new PrintingProcessEventArgs(PrintingEvent.Canceled));

                        onCancel?.Invoke();

                        // All jobs in the list are disposed here, including those earlier in the
                        // list.
                        allJobs.ForEach(jobToDispose => jobToDispose.Dispose());
                        return;
                    }

                    try
                    {

                        // PrintJobInternal returns once Printing has been raised. The real wait is
                        // on the event, which only the completion callback sets.
                        PrintJobInternal(job, progressViewModel, onCompleteActionCallback);

                        // Wait for the printing process to be completed
                        // This is necessary as we would like to return only when all jobs are printed
                        notifyOneJobCompletedEvent.WaitOne();
                    }
                    finally
                    {
                        // Reset the event - set it to non-signaled in order to be able to use the same
                        // event in the next iteration
                        notifyOneJobCompletedEvent.Reset();

                        // Another 1 sec pause to make sure that there is enough time for the UI thread to prepare 
                        // for the next job (main with the current set values of the ProgressEventArgs
                        Thread.Sleep(1000);
                    }
                }

                // After a batch-wide cancel the loop ends normally, without the Canceled event of
                // the early-return branch above. Completed is skipped because
                // ReportPrintingCompleted has already sent Canceled.
                if (!cancelAllPrinting)
                {
                    // Send Completed event to UI thread
                    ReportPrintingProgress(progressViewModel, new PrintingProcessEventArgs(PrintingEvent.Completed));
                }
            }, token, TaskCreationOptions.None, _staTaskScheduler);
        }

        /// <summary>
        /// Checks whether the PrintTicket already available for the device still matches the given print settings.
        /// Print job siblings mostly share the same settings, so the ticket can be reused instead of
        /// requesting a new one from the device each time.
        /// </summary>
        /// <returns>true if the the available PrintTicket of the device is still useable,
        /// otherwise a new PrintTicket must be calculated</returns>
        private bool IsPrintTicketValid(IPrintDevice printDevice, PrintTicket printTicket, IPrintSettings settings)
        {
            if(printTicket.CopyCount != null)
            {
                if (printTicket.CopyCount != settings.NumberOfCopies)
                {
                    return false;
                }
            }
            if (printTicket.Stapling != null)
            {
                if (printTicket.Stapling != settings.StapleType)
                {
                    return false;
                }
            }
            if (printTicket.Duplexing != null)
            {
                if (printTicket.Duplexing != settings.DuplexType)
                {
                    return false;
                }
            }
            if (printTicket.Collation != null)
            {
                if (printTicket.Collation != settings.CollationType)
                {
                    return false;
                }
            }

            // In this case doCollationAndCopiesInSoftware must be given, otherwise the next condition is wrong
            if (!printDevice.SupportsMultipleCopies)
            {

                if (settings.NumberOfCopies != null)
                {
                    return false;
                }
            }

            if (settings.Collate == true)
            {
                if(settings.NumberOfCopies != null &&
                    settings.NumberOfCopies > 1 &&
                    printDevice.Capabilities != null &&
                    !printDevice.Capabilities.CollationCapability.Contains(Collation.Collated))
                {
                    return false;
                }
            }
            

            return true;
        }
        /// <summary>
        /// Renders a job into a PDF file or a supplied stream. Pagination, page retrieval, XPS
        /// writing and XPS appending are marshalled to the UI thread with Dispatcher.Invoke, and
        /// the page loop itself runs on the calling thread. Every exit path ends in
        /// ReportPrintingCompleted or ReportNoJobToPrint, which feed the batch loop's completion
        /// callback.
        /// </summary>
        private void PrintJobToPdf(IPrintJob job, IProgressViewModel<PrintingProcessEventArgs> progress, Action<IPrintJob, bool> onCompleteCallback)
        {
            bool noPagesToPrint = false;
            DateTime timeStart = DateTime.Now;
            ProgressCancellationState cancelState = new ProgressCancellationState();
            // If the token is already cancelled, Register runs the callback at once, so
            // cancelState.Cancel is true before any work starts. The registration also lets a
            // later cancel abort an in-flight XPS write.
            CancellationTokenRegistration? cancellationToken = progress?.Token.Register(OnPrintCancellationTokenRequest, cancelState);

            // Wraps the batch callback so that the token registration is released once the job's
            // completion chain has run.
            var onCompletePlusDispose = new Action<IPrintJob, bool>((printJob, b) =>
            {
                onCompleteCallback(printJob, b);
                cancellationToken?.Dispose();
            });

            // Dispatcher.Invoke is synchronous, so noPagesToPrint, set inside this delegate, is
            // reliable when it is read right after the call.
            Application.Current.Dispatcher.Invoke(new Action<IPrintJob, IProgressViewModel<PrintingProcessEventArgs>, ProgressCancellationState>((printJob, progressVm, ce) =>
            {
                // Grouped as (no stream && (no folder || no file name)) || cancelled. A job with
                // neither a PDF stream nor a full file path, or one already cancelled, is finished
                // without rendering.
                if(!printJob.HasPdfStream() &&
                    (String.IsNullOrEmpty(printJob.FolderPath) || String.IsNullOrEmpty(printJob.FileName)) ||
                    ce.Cancel)
                {
                    // Nothing to print at this point. Could be paginator count equal to zero
                    // Send a completed notification to the UI thread and do not wait
                    noPagesToPrint = true;
                    ReportPrintingCompleted(printJob, progress, Resources.PrintDocumentCanceled, onCompletePlusDispose, timeStart, ce.Cancel);
                    return;
                }

                using (new WaitCursor())
                {
                    if (printJob.Settings != null)
                    {
                        printJob.DocumentPaginator.UpdateSettings(printJob.PrintDevice, printJob.Settings);
                        // When settings are present, the software copy and collation flag is
                        // forced on for PDF output, after the paginator has received the settings.
                        printJob.Settings.DoCopiesAndCollationInSoftware = true;
                    }
                    // Create the paginator document and retrieve the pages - this can be a heavy task and we would like to
                    // perform it on the UI thread for this reasons it's outside the thread here (e.g. the paginator uses WPF FlowDocument)
                    // We are not aware of the number of the pages till now
                    DateTime startPageCreation = DateTime.Now;
                    printJob.DocumentPaginator.InitializePaginator(printJob.PrintDevice, printJob.Settings);

                    Log.Information(nameof(PrintServices), "Print to PDF", $"Paginate document in {(DateTime.Now).Subtract(startPageCreation).TotalMilliseconds} [ms]");

                    // Do not block the task if don't really have a page to print
                    if (printJob.DocumentPaginator.PageCount == 0)
                    {
                        noPagesToPrint = true;
                        // Receives the raw onCompleteCallback, not onCompletePlusDispose.
                        ReportNoJobToPrint(progress, printJob, onCompleteCallback);
                    }

                }
            }), job, progress, cancelState);

            // Nothing to print at this point. Could be paginator count equal to zero
            // Send a completed notification to the UI thread and do not wait - already sent via ReportNoJobToPrint() or ReportPrintingCompleted()
            if(noPagesToPrint)
                return;

            // Closes the TotalCount -1 operation opened in PrintJobInternal. A new operation with
            // the real count is opened below.
            ReportPrintingProgress(progress, new PrintingProcessEventArgs(PrintingEvent.OperationCompleted)
            {
                CurrentJobId = job.Id
            });

            var startPrinting = DateTime.Now;

            string err = null;

            try
            {
                // A supplied PDF stream takes precedence. Otherwise FolderPath and FileName are
                // combined and FileMode.Create overwrites any existing file of that name.
                Stream fileStream = job.GetPdfStream() ?? new FileStream(Path.Combine(job.FolderPath, job.FileName), FileMode.Create);
                using (MemoryHelper.RelieveMemoryPressure())
                using (LayedOutGraphicImage.ScopedCache())
                {
                    // The last argument is true only when the stream was opened here from
                    // FolderPath and FileName rather than supplied by the job.
                    using (var documentStaticRenderTarget = new PdfStaticRenderTarget(fileStream,
                        Dimension.Zero, // size doesn't matter if FixedPrintingModel.FitToPage is true
                        Dimension.Zero,
                        !job.HasPdfStream()))
                    {
                        ReportPrintingProgress(progress, new PrintingProcessEventArgs(PrintingEvent.OperationStarted)
                        {
                            CurrentJobId = job.Id,
                            TotalCount = job.DocumentPaginator.ProgressMaxValue,
                            Description = Resources.PrintDocumentProgressInitialDescription
                        });

                        int pageIdx = 0;
                        bool addBookmarks = false;
                        // Bookmarks are opt-in through the job's Bag. The value must be a boolean,
                        // because it is cast directly.
                        if (job.Bag.ContainsKey("AddPdfBookmarks"))
                        {
                            addBookmarks = (bool) job.Bag["AddPdfBookmarks"];
                        }

                        // Tracks the last bookmark written. Consecutive items that carry equal
                        // BookmarkData produce a single bookmark.
                        BookmarkData currentBookmarkData = new BookmarkData();
                        // pageIdx is advanced inside both branches: by one per directly rendered
                        // page, or by the page count of an XPS fallback run. A cancel breaks out
                        // with the pages rendered so far.
                        while (pageIdx < job.DocumentPaginator.PageCount)
                        {
                            if (cancelState.Cancel)
                                break;

                            // We are sure that we have pages to print -- If we paginate we block the UI thread
                            IDocumentPage page = (IDocumentPage)Application.Current.Dispatcher.Invoke(new Func<IPrintJob, int, IDocumentPage>((printJob, idx) =>
                            {
                                // Its tasks is only to return the page and avoid errors in Release version
                                return printJob.DocumentPaginator.GetDocumentPage(idx);

                            }), job, pageIdx);

                            // One item without direct rendering sends the whole page through the
                            // XPS fallback.
                            bool allItemsSupportDirectRendering =
                                page.Items.All(item => item.Key.SupportsDirectRendering);
                            
                            if (allItemsSupportDirectRendering)
                            {
                                // The page size is taken in WPF units and mapped at
                                // WpfPointsPerInch on both axes, so one sheet unit equals one WPF
                                // unit.
                                Size pageSize = page.PrintOptions.GetPageSize();

                                IViewportMapping pageMapping = ViewportMapping.Create(
                                    Dimension.FromSpecifiedDpi(pageSize.Width, Dimension.WpfPointsPerInch),
                                    Dimension.FromSpecifiedDpi(pageSize.Height, Dimension.WpfPointsPerInch),
                                    Dimension.WpfPointsPerInch, Dimension.WpfPointsPerInch);

                                documentStaticRenderTarget.BeginSheet(pageMapping);

                                foreach (var item in page.Items)
                                {
                                    documentStaticRenderTarget.TargetCoordinates =
                                        item.Key.GetTargetCoordinates(job.PrintDevice);

                                    var dstBlocks =
                                        item.Key.RenderItem(documentStaticRenderTarget, job.PrintDevice, item.Value);

                                    // Signature blocks are numbered from 1, so the first page
                                    // (pageIdx 0) records page 1.
                                    job.AddSignatureBlocks(dstBlocks.Select(b =>
                                        new SignatureBlock(b, pageIdx + 1, item.Key.Margins)));

                                    // A bookmark is written only when the item has BookmarkData
                                    // that differs from the last one written. It is anchored at
                                    // the item's vertical position on the current zero-based page.
                                    if (addBookmarks && 
                                        item.Key.BookmarkData != null &&
                                        !currentBookmarkData.Equals(item.Key.BookmarkData))
                                    {
                                        documentStaticRenderTarget.CreateBookmarkForPage(
                                            item.Key.BookmarkData.ParentTitle,
                                            pageIdx,
                                            item.Key.BookmarkData.Title,
                                            item.Value.Y);

                                        currentBookmarkData = item.Key.BookmarkData;
                                    }
                                }
                                // The progress report below also advances the loop: ++pageIdx
                                // inside the description both moves to the next page and shows its
                                // 1-based number, so removing it would repeat this page.
                                documentStaticRenderTarget.EndSheet();

                                // Report progress
                                ReportPrintingProgress(progress, new PrintingProcessEventArgs(PrintingEvent.OperationProgress)
                                    {
                                        CurrentJobId = job.Id,
                                        CurrentCount = job.DocumentPaginator.ProgressValue,
                                        Description = string.Format(Resources.PrintDocumentProgressDescription, ++pageIdx)
                                    });
                            }
                            else
                            {
                                // Fallback: At least one IPrintableItem doesn't support direct rendering -> render the page via WPF Xps rendering import
                                using (XpsDocument xpsDocPage = CreateTempXpsDocument())
                                using (ManualResetEventSlim resetEvent = new ManualResetEventSlim(false))
                                {
                                    // PageOffset is pageIdx + 1, so writer progress numbers are
                                    // shifted to absolute page numbers in the description.
                                    XpsWriterUserState state = new XpsWriterUserState
                                    {
                                        PrintJob = job,
                                        ProgressViewModel = progress,
                                        PageOffset = pageIdx + 1
                                    };

                                    BookmarksCollector bookMarksCollector = new BookmarksCollector();
                                    // The proxy starts at pageIdx of the original paginator and
                                    // collects bookmarks while the XPS writer walks the pages. The
                                    // number of pages it covers is read afterwards from its
                                    // PageCount.
                                    ConsecutiveNonRenderingPaginatorProxy paginator =
                                        new ConsecutiveNonRenderingPaginatorProxy(
                                            job.DocumentPaginator, // original paginator
                                            pageIdx, // offset the page numbers
                                            bookMarksCollector);

                                    // The writer is created and started on the UI thread. Storing
                                    // it in cancelState lets OnPrintCancellationTokenRequest call
                                    // CancelAsync while this thread waits.
                                    cancelState.XpsWriter = (XpsDocumentWriter)Application.Current.Dispatcher.Invoke(new Func<XpsDocument, XpsWriterUserState, ConsecutiveNonRenderingPaginatorProxy, ManualResetEventSlim, XpsDocumentWriter>(AsyncWriteToXpsDocument), xpsDocPage, state, paginator, resetEvent);

                                    // Blocks until AsyncWriteToXpsDocument's WritingCompleted or
                                    // WritingCancelled handler sets the event. The writer is then
                                    // cleared so that a later cancel does not touch a finished
                                    // writer.
                                    resetEvent.Wait();
                                    cancelState.XpsWriter = null;

                                    if (cancelState.Cancel)
                                        break;

                                    // The finished XPS pages are merged into the PDF on the UI
                                    // thread.
                                    Application.Current.Dispatcher.Invoke(new Action<PdfStaticRenderTarget, XpsDocument>((target, xpsDoc) =>
                                    {
                                        target.AppendXpsDocument(xpsDoc);
                                    }), documentStaticRenderTarget, xpsDocPage);

                                    // Bookmarks gathered by the proxy are de-duplicated against
                                    // the last written bookmark in the same way as on the direct
                                    // path.
                                    if (addBookmarks)
                                    {
                                        foreach (BookmarkWithReference bookmarkWr in bookMarksCollector.Bookmarks)
                                        {
                                            if (!currentBookmarkData.Equals(bookmarkWr.BookmarkData))
                                            {
                                                documentStaticRenderTarget.CreateBookmarkForPage(
                                                    bookmarkWr.BookmarkData.ParentTitle, bookmarkWr.PageNo,
                                                    bookmarkWr.BookmarkData.Title, bookmarkWr.VerticalOffset);

                                                currentBookmarkData = bookmarkWr.BookmarkData;
                                            }
                                        }
                                    }

                                    // Skips every page the proxy handled. For example, pageIdx 4
                                    // with a proxy PageCount of 3 continues at 7.
                                    pageIdx += paginator.PageCount;
                                }
                            }
                        }
                    }
                }
                Log.Information(nameof(PrintServices), "Print to PDF", $"PDF created in {(DateTime.Now).Subtract(startPrinting).TotalMilliseconds} [ms]");
            }
            catch (Exception ex)
            {

                Log.Warning(ex, LogWriteMode.Queued, "Print", nameof(PrintJobToPdf), "Printing document failed");
                // Any failure, including stream creation, becomes the generic error message.
                // ReportPrintingCompleted below then flags the job as cancelled because the
                // message is non-blank.
                err = Resources.GenericPrintErrorMessage;
            }

            // Runs on the UI thread and passes cancelState.Cancel as allJobsCancelled. A token
            // cancel therefore reports Canceled and stops the rest of the batch.
            Application.Current.Dispatcher.Invoke(
                new Action<IPrintJob, IProgressViewModel<PrintingProcessEventArgs>, string, Action<IPrintJob, bool>, DateTime, bool>(ReportPrintingCompleted),
                job, progress, err, onCompletePlusDispose, timeStart, cancelState.Cancel);
        }

        /// <summary>
        /// Prints the job on its printer's queue through an XPS document writer. Runs on the UI
        /// thread (STA). A job whose processor asked for RequiresSynchronousWrite is written in
        /// one call; any other job is written asynchronously and completes in WritingCompleted.
        /// </summary>
        private void PrintJobToPrinter(IPrintJob job, IProgressViewModel<PrintingProcessEventArgs> progress, Action<IPrintJob, bool> onCompleteCallback)
        {
            DateTime timeStart = DateTime.Now;
            ProgressCancellationState cancelState = new ProgressCancellationState();
            // Registering on an already cancelled token sets Cancel immediately, which the check
            // below relies on.
            CancellationTokenRegistration? cancellationToken = progress?.Token.Register(OnPrintCancellationTokenRequest, cancelState);

            var onCompletePlusDispose = new Action<IPrintJob, bool>((printJob, b) =>
            {
                onCompleteCallback(printJob, b);
                cancellationToken?.Dispose();
            });

            if (cancelState.Cancel)
            {
                ReportPrintingCompleted(job, progress, Resources.PrintDocumentCanceled, onCompletePlusDispose, timeStart, true);
                return;
            }

            // Pagination runs here on the UI thread under a wait cursor. Settings are pushed to
            // the paginator first so pagination uses them.
            using (new WaitCursor())
            {
                if (job.Settings != null)
                {
                    job.DocumentPaginator.UpdateSettings(job.PrintDevice, job.Settings);
                }
                job.DocumentPaginator.InitializePaginator(job.PrintDevice, job.Settings);
            }

            // An empty document ends the job without contacting a queue. The registration is
            // disposed by hand because ReportNoJobToPrint gets the raw callback.
            if (job.DocumentPaginator.PageCount == 0)
            {
                ReportNoJobToPrint(progress, job, onCompleteCallback);
                cancellationToken?.Dispose();
                return;
            }

            try
            {
                // Matches the device's UNC name against queue full names, ignoring case. A missing
                // queue manager or no match is reported as a generic error.
                PrintQueue queue = _queueManager?.GetQueues()
                    .FirstOrDefault(q => string.Equals(q.FullName, job.PrintDevice.UNCName, StringComparison.OrdinalIgnoreCase));
                if (queue == null)
                {
                    ReportPrintingCompleted(job, progress, Resources.GenericPrintErrorMessage, onCompletePlusDispose, timeStart);
                    return;
                }

                if (!string.IsNullOrEmpty(job.TitleOfPrintJob))
                {
                    queue.CurrentJobSettings.Description = job.TitleOfPrintJob;
                }

                // Explicit settings produce a fresh ticket; otherwise the device's own ticket is
                // used.
                PrintTicket ticket = job.Settings?.CreatePrintTicket() ?? job.PrintDevice.Ticket;
                XpsDocumentWriter writer = PrintQueue.CreateXpsDocumentWriter(queue);
                DocumentPaginator paginator = job.DocumentPaginator.DocumentPaginator;

                // A synchronous write blocks the UI thread until the whole document is written.
                // Completion is then reported at once.
                if (job.RequiresSynchronousWrite)
                {
                    writer.Write(paginator, ticket);
                    ReportPrintingCompleted(job, progress, null, onCompletePlusDispose, timeStart, cancelState.Cancel);
                    return;
                }

                // OnXpsWriterProgressChanged is static and finds the job through the
                // XpsWriterUserState passed to WriteAsync.
                writer.WritingProgressChanged += OnXpsWriterProgressChanged;
                writer.WritingCompleted += (sender, e) =>
                {
                    cancelState.XpsWriter = null;
                    // Cancel wins over error, and error wins over success. For example, an error
                    // after a token cancel still reports PrintDocumentCanceled.
                    string err = e.Cancelled || cancelState.Cancel
                        ? Resources.PrintDocumentCanceled
                        : e.Error != null ? Resources.GenericPrintErrorMessage : null;
                    if (e.Error != null)
                    {
                        Log.Warning(e.Error, LogWriteMode.Queued, "Print", nameof(PrintJobToPrinter), "Printing document failed");
                    }
                    ReportPrintingCompleted(job, progress, err, onCompletePlusDispose, timeStart, cancelState.Cancel);
                };
                // Set before WriteAsync so that a cancel arriving during the write can call
                // CancelAsync on this writer.
                cancelState.XpsWriter = writer;
                writer.WriteAsync(paginator, ticket, new XpsWriterUserState
                {
                    PrintJob = job,
                    ProgressViewModel = progress,
                    PageOffset = 0
                });
            }
            catch (Exception ex)
            {
                Log.Warning(ex, LogWriteMode.Queued, "Print", nameof(PrintJobToPrinter), "Printing document failed");
                // Cleared so that a later token cancel does not call CancelAsync on a writer that
                // failed.
                cancelState.XpsWriter = null;
                ReportPrintingCompleted(job, progress, Resources.GenericPrintErrorMessage, onCompletePlusDispose, timeStart, cancelState.Cancel);
            }
        }

        /// <summary>
        /// Starts writing the paginator's pages into the XPS document and returns the writer, so
        /// the caller can cancel it. resetEvent is set when the write completes or is cancelled.
        /// </summary>
        private XpsDocumentWriter AsyncWriteToXpsDocument(XpsDocument xpsDocument, XpsWriterUserState state, ConsecutiveNonRenderingPaginatorProxy paginator, ManualResetEventSlim resetEvent)
        {
            XpsDocumentWriter writer = XpsDocument.CreateXpsDocumentWriter(xpsDocument);
            writer.WritingProgressChanged += OnXpsWriterProgressChanged;
            writer.WritingCompleted += (sender, e) => resetEvent.Set();
            writer.WritingCancelled += (sender, e) => resetEvent.Set();
            writer.WriteAsync(paginator, state);
            return writer;
        }

        /// <summary>
        /// Shared by both XPS paths. Only page-level events are reported, so document-level
        /// progress events are ignored.
        /// </summary>
        private static void OnXpsWriterProgressChanged(object sender, WritingProgressChangedEventArgs e)
        {
            if (e.WritingLevel != WritingProgressChangeLevel.FixedPageWritingProgress)
            {
                return;
            }

            // Writers started without an XpsWriterUserState report nothing.
            if (!(e.UserState is XpsWriterUserState userState))
            {
                return;
            }
            IProgressViewModel<PrintingProcessEventArgs> progress = userState.ProgressViewModel;

            // The shown page number is PageOffset plus the writer's reported number, and the
            // direct printer path uses an offset of 0. CurrentCount comes from the paginator's own
            // counter.
            ReportPrintingProgress(progress, new PrintingProcessEventArgs(PrintingEvent.OperationProgress)
            {
                CurrentJobId = userState.PrintJob.Id,
                CurrentCount = userState.PrintJob.DocumentPaginator.ProgressValue,
                Description = string.Format(Resources.PrintDocumentProgressDescription, userState.PageOffset + e.Number)
            });
        }
        /// <summary>
        /// Token registration callback. It runs on the thread that cancels the token source and
        /// shares cancelState with the printing path.
        /// </summary>
        private static void OnPrintCancellationTokenRequest(object arg)
        {
            if (!(arg is ProgressCancellationState state))
            {
                return;
            }

            // Cancel is set first, so paths without an active writer still see it at their next
            // check.
            state.Cancel = true;
            if (state.XpsWriter == null)
            {
                return;
            }
            try
            {
                // Stopping an in-flight write ends in WritingCancelled or WritingCompleted, which
                // release the waiting code.
                state.XpsWriter.CancelAsync();
            }
            catch (XpsWriterException)
            {
                // For some reason the XpsWriter may be in an invalid state
                // Simply ignoring the exception solves this problem
            }
        }
        
        private CancelEventArgs<IProgressViewModel<PrintingProcessEventArgs>> RaiseShowProgressDialog()
        {
            var message = new CancelEventArgs<IProgressViewModel<PrintingProcessEventArgs>>();

            ShowProgressDialog?.RaiseEvent(this, message);

            // A handler must supply the view model. The exception surfaces synchronously to the
            // PrintJobsAsync caller, before any task is started.
            if (message.Item == null)
            {
                throw new ArgumentNullException("Expected progress view model (IProgressViewModel<PrintingProcessEventArgs>)");
            }

            return message;
        }

        /// <summary>
        /// Sends the final per-job progress and starts the completion chain. A non-blank
        /// errorMessage marks the job as cancelled for PrintingCompleted.
        /// </summary>
        private void ReportPrintingCompleted(IPrintJob job, IProgressViewModel<PrintingProcessEventArgs> progress, string errorMessage, Action<IPrintJob, bool> onCompleteCallback, DateTime timeStart, bool allJobsCancelled = false)
        {
            // The batch-wide Canceled event carries no job id, so the UI treats it as ending the
            // whole run.
            if (allJobsCancelled)
            {
                // Report cancel instead using e.g. OperationCompleted
                ReportPrintingProgress(progress, new PrintingProcessEventArgs(PrintingEvent.Canceled));
            }
            else
            {
                ReportPrintingProgress(progress, new PrintingProcessEventArgs(PrintingEvent.OperationCompleted)
                {
                    CurrentJobId = job.Id,
                    ErrorMessage = errorMessage
                });
            }

            // For example, errorMessage null and allJobsCancelled false give Cancel false; a
            // generic error message alone gives jobCancelled true while the batch continues.
            PrintingCompletedAction(job, timeStart, onCompleteCallback, progress, !String.IsNullOrWhiteSpace(errorMessage), allJobsCancelled);
        }

        /// <summary>
        /// A null progress view model reports nothing.
        /// </summary>
        private static void ReportPrintingProgress(IProgressViewModel<PrintingProcessEventArgs> progress, PrintingProcessEventArgs progressEventArgs)
        {
            if (progress != null)
            {
                progress.EventProgress.Report(progressEventArgs);
            }
        }

        /// <summary>
        /// PrintJobInternal has already opened an operation with TotalCount -1, so this sequence
        /// closes it, then reports an empty start and completion with TotalCount 0, and finishes
        /// the job as cancelled.
        /// </summary>
        private void ReportNoJobToPrint(IProgressViewModel<PrintingProcessEventArgs> progressViewModel, IPrintJob printJob, Action<IPrintJob, bool> onCompleteCallback)
        {
            ReportPrintingProgress(progressViewModel, new PrintingProcessEventArgs(PrintingEvent.OperationCompleted)
            {
                CurrentJobId = printJob.Id
            });
            ReportPrintingProgress(progressViewModel, new PrintingProcessEventArgs(PrintingEvent.OperationStarted)
            {
                CurrentJobId = printJob.Id,
                TotalCount = 0
            });
            ReportPrintingProgress(progressViewModel,
                new PrintingProcessEventArgs(PrintingEvent.OperationCompleted)
                {
                    CurrentJobId = printJob.Id
                });
            PrintingCompletedAction(printJob, DateTime.Now, onCompleteCallback, progressViewModel, true);
        }

        /// <summary>
        /// Logs the elapsed time and raises PrintingCompleted. The batch callback and job disposal
        /// only happen when a handler invokes the event args' Callback.
        /// </summary>
        private void PrintingCompletedAction(IPrintJob job, DateTime timeStart, Action<IPrintJob, bool> onCompleteCallback, IProgressViewModel<PrintingProcessEventArgs> progressViewModel, bool jobCancelled = false, bool allJobsCancelled = false)
        {
            var printDuration = DateTime.Now - timeStart;

            Log.Information(nameof(PrintServices), "Printing Complete", $"Printed document in {printDuration.TotalMilliseconds} [ms]");
            this.PrintingCompleted?.RaiseEvent(this, new PrintingEventArgs(job)
            {
                Cancel = jobCancelled || allJobsCancelled,
                ProgressViewModel = progressViewModel,
                Callback = (sender, cancelled) =>
                {
                    // The batch's completion callback receives allJobsCancelled, not jobCancelled,
                    // so only a batch-wide cancel stops the remaining jobs.
                    onCompleteCallback?.Invoke(job, allJobsCancelled);

                    // Cleanup after finishing
                    Application.Current.Dispatcher.BeginInvoke(new Action(job.Dispose));
                }
            });
        }

        /// <summary>
        /// Builds an in-memory XPS package registered in the process-wide PackageStore under one
        /// fixed URI.
        /// </summary>
        private static XpsDocument CreateTempXpsDocument()
        {
            MemoryStream memoryStream = new MemoryStream();
            Uri packageUri = new Uri("pack://temp.xps");
            // PackageStore.AddPackage fails for a URI that is already registered, so any earlier
            // temporary package is unregistered first. Only the latest temporary document stays
            // reachable through the store.
            if (PackageStore.GetPackage(packageUri) != null)
            {
                PackageStore.RemovePackage(packageUri);
            }

            Package documentPackage = Package.Open(memoryStream, FileMode.Create, FileAccess.ReadWrite);

            // The compression options Normal and Maximum cause a performance regression on some Windows 10 versions.
            // Compression option SuperFast avoids this problem.
            PackageStore.AddPackage(packageUri, documentPackage);
            return new XpsDocument(documentPackage, CompressionOption.SuperFast, packageUri.AbsoluteUri);
        }

        /// <summary>
        /// Renders a job into an in-memory XPS document and returns its FixedDocumentSequence for
        /// display, or null when the paginator is missing or has no pages.
        /// </summary>
        public FixedDocumentSequence CreatePrintPreview(IPrintJob printPreviewJob)
        {
            using (MemoryHelper.RelieveMemoryPressure())
            {
                var eventArgs = new PrintingEventArgs(printPreviewJob);
                // Printing handlers can prepare the job here, but this path continues without
                // waiting for their Callback.
                Printing?.RaiseEvent(this, eventArgs);

                DocumentPaginator paginator = printPreviewJob.DocumentPaginator.DocumentPaginator;

                // The null test is reached only when the first comparison is false, so a null
                // paginator also returns null.
                if (paginator?.PageCount == 0 || paginator == null)
                {
                    return null;
                }
                var startPrinting = DateTime.Now;

                using (XpsDocument previewPackage = CreateTempXpsDocument())
                {
                    // A synchronous write on the calling thread.
                    XpsDocument.CreateXpsDocumentWriter(previewPackage).Write(paginator);

                    FixedDocumentSequence fixedDocSeq = previewPackage.GetFixedDocumentSequence();

                    // Collect bookmark info from the document sequence
                    UpdateLayoutOnDocumentSequence(fixedDocSeq);

                    Log.Information(nameof(PrintServices), "Print Preview Complete", $"Printed document in {(DateTime.Now - startPrinting).TotalMilliseconds} [ms]");

                    // The same args are reused, so PrintingCompleted handlers see Cancel as left
                    // by the Printing handlers.
                    this.PrintingCompleted?.RaiseEvent(this, eventArgs);

                    return fixedDocSeq;
                }
            }
        }

        /// <summary>
        /// Forces a layout pass on every FixedPage so that bookmark positions can be read from the
        /// preview pages. Failures are logged, not thrown.
        /// </summary>
        private static void UpdateLayoutOnDocumentSequence(FixedDocumentSequence fixedDocSeq)
        {
            if (fixedDocSeq == null)
            {
                return;
            }
            // Update the layout on the pages so we can collect bookmark positions properly from "preview pages"
            try
            {
                for (int i = 0; i < fixedDocSeq.DocumentPaginator.PageCount; i++)
                {
                    if (fixedDocSeq.DocumentPaginator.GetPage(i)
                            .Visual is FixedPage page)
                    {
                        page.UpdateLayout();
                    }
                }
            }
            catch (Exception e)
            {
                Log.Warning(e, "PrintServices", "Print Preview Cleanup", "Error in cleanup after preview document was created");
            }
        }

        /// <summary>
        /// Maps job id to a display label for the progress UI. The Add call requires unique job
        /// ids.
        /// </summary>
        private static Dictionary<string, string> CreateJobsProgressDictionary(IEnumerable<IPrintJob> jobs)
        {
            var dictionary = new Dictionary<string, string>();

            foreach (var job in jobs)
            {
                var jobLable = job.TitleOfPrintJob;

                // Titles longer than 33 characters are cut to 30 plus "...". For example, a
                // 40-character title becomes 33 characters, while one of exactly 33 is kept.
                if (jobLable.Length > 33)
                {
                    jobLable = jobLable.Substring(0, 30) + "...";
                }

                // A job without a CopyName gets an empty label, even when it has a title.
                string valueString = string.IsNullOrEmpty(job.CopyName)
                    ? string.Empty
                    : $"{jobLable} - {job.CopyName}";

                dictionary.Add(job.Id, valueString);
            }

            return dictionary;
        }

        /// <summary>
        /// Disposing the scheduler ends its worker, so no new print batches can be scheduled
        /// afterwards.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            _staTaskScheduler.Dispose();
            _disposed = true;
        }

        /// <summary>
        /// The finalizer calls this with false, which only sets the flag; managed cleanup happens
        /// only for true.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                _staTaskScheduler.Dispose();
                _queueManager = null;
                _queueManagerFactory = null;
            }
            _disposed = true;
        }

        /// <summary>
        /// Passed as the XPS writer's user state so the static progress handler can find the job,
        /// its progress view model and the page-number offset.
        /// </summary>
        private class XpsWriterUserState
        {
            public IPrintJob PrintJob { get; set; }
            public int PageOffset { get; set; }
            public IProgressViewModel<PrintingProcessEventArgs> ProgressViewModel { get; set; }
        }

        /// <summary>
        /// Shared between a printing path and its token registration. XpsWriter is non-null only
        /// while an asynchronous XPS write is in flight.
        /// </summary>
        private class ProgressCancellationState
        {
            public XpsDocumentWriter XpsWriter { get; set; }
            public bool Cancel { get; set; }
        }
    }
}
