/*
 * Serves as the front door for printing. It finds print devices through a queue manager, prints
 * paginated documents or printable items, builds previews as FixedDocumentSequence, and runs jobs
 * synchronously or asynchronously, raising Printing and PrintingCompleted events and a
 * ShowProgressDialog request. It is disposable, so its owner releases it.
 */
namespace Sollavo.Runtime.Printing.Services
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Documents;

    using Sollavo.Core;
    using Sollavo.Core.Model;

    using Sollavo.Runtime.Printing.Models;
    using Sollavo.Runtime.Printing.ViewModels;

    public interface IPrintServices : IDisposable
    {
        event EventHandler<PrintingEventArgs> Printing;
        event EventHandler<PrintingEventArgs> PrintingCompleted;
        event EventHandler<CancelEventArgs<IProgressViewModel<PrintingProcessEventArgs>>> ShowProgressDialog;

        IQueueManager QueueManager { get; }

        bool HasDefaultDevice();
        IPrintDevice GetApplicationDevice();
        bool HasDevice(string uncName, string displayName);
        IPrintDevice GetDevice(string uncName, string displayName);
        IList<IPrintDevice> GetLocalPrintDevices();

        /// <summary>
        /// Takes neither a printer nor settings; the other overload names both.
        /// </summary>
        void PrintPages(IDocumentPaginator document, string titleOfPrintJob);
        void PrintPages(IDocumentPaginator document, IPrintDevice printer, IPrintSettings settings, string titleOfPrintJob);
        bool PrintDocument(IEnumerable<IPrintableItemBase> printableItems, string description);
        FixedDocumentSequence CreatePrintPreview(IDocumentPaginator documentPaginator);
        FixedDocumentSequence CreatePrintPreview(IPrintJob printPreviewJob);

        void PrintJobs(IEnumerable<IPrintJob> jobs);
        void PrintJob(IPrintJob job, IProgressViewModel<PrintingProcessEventArgs> progress);

        /// <summary>
        /// Cancellation comes through the CancellationToken and nothing is returned. The optional
        /// callback takes an IPrintJob, and onCancel takes no arguments.
        /// </summary>
        void PrintJobsAsync(IEnumerable<IPrintJob> jobs, CancellationToken token, Action<IPrintJob> callback = null, Action onCancel = null);
        /// <summary>
        /// This overload reports through a progress view model and returns a Task that yields the
        /// jobs as a sequence.
        /// </summary>
        Task<IEnumerable<IPrintJob>> PrintJobsAsync(IEnumerable<IPrintJob> jobs, IProgressViewModel<PrintingProcessEventArgs> progressViewModel, Action<IPrintJob> callback = null, Action onCancel = null);
    }
}
