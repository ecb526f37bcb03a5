/*
 * View model behind the print dialog. It holds the copy repository, copy items and selection,
 * default device, UI configuration and titles. It raises events that ask the host to show the
 * packets and preferences dialogs, fetch client portal settings or print jobs, and it starts
 * printing, previewing and cancelling.
 */
namespace Sollavo.Runtime.Printing.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Threading.Tasks;
    using System.Windows.Documents;

    using Sollavo.Core.Model;

    using Sollavo.Runtime.Printing.Messages;
    using Sollavo.Runtime.Printing.Models;
    using Sollavo.Runtime.Printing.Services;
    using Sollavo.Runtime.Printing.Storage;

    public interface IPrintViewModel : INotifyPropertyChanged, IDisposable
    {
        event EventHandler<ShowPrintPacketsEventArgs> ShowPrintPacketsDialog;
        event EventHandler<CancelEventArgs<PrintPreferencesItem>> ShowPrintingPreferencesDialog;
        event EventHandler<ClientPortalSettingsEventArgs> RequestClientPortalSettings;
        /// <summary>
        /// Print hands over the jobs to print as EventArgs wrapping a sequence.
        /// </summary>
        event EventHandler<EventArgs<IEnumerable<IPrintJob>>> Print;

        IPrintCopyRepository PrintCopyRepository { get; }
        CopyItemViewModel SelectedCopyItem { get; set; }
        IEnumerable<CopyItemViewModel> CopyItems { get; }

        IPrintDevice DefaultDevice { get; set; }
        IPrintUiConfiguration Configuration { get; }

        string MainHelpTopic { get; set; }
        string ReturnName { get; set; }
        string PackageName { get; set; }
        string DialogTitle { get; set; }

        bool AutomaticallyCloseDialogOnPrint { get; }
        bool RememberSelectionPacket { get; }
        
        void StartPrintPreviewDocument();
        void StartPrinting();
        FixedDocumentSequence GetPreviewDocument();
        /// <summary>
        /// Builds a paginator for one copy, chosen by name, with a flag to ignore the duplex print
        /// option.
        /// </summary>
        IDocumentPaginator GetDocumentPaginatorSource(string copyName, bool ignorePrintDuplexOption);
        bool ShowUnapprovedWarning { get; }
        bool HasNotBeenCancelled { get; }
        /// <summary>
        /// Cancelling is asynchronous and returns a Task, while HasNotBeenCancelled exposes the
        /// current state.
        /// </summary>
        Task RequestCancel();
    }
}
