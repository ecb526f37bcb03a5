/*
 * Cancellable event data for a print job, which also carries a progress view model and a callback
 * that receives these arguments with a flag.
 */
using Sollavo.Core;
using Sollavo.Core.Model;
using Sollavo.Runtime.Printing.ViewModels;
using System;

namespace Sollavo.Runtime.Printing.Models
{
    public class PrintingEventArgs : CancelEventArgs<IPrintJob>
    {
        public IProgressViewModel<PrintingProcessEventArgs> ProgressViewModel { get; set; }
        public Action<PrintingEventArgs, bool> Callback { get; set; }

        public PrintingEventArgs(IPrintJob printJob) : base(printJob)
        {
        }
    }
}
