/*
 * Marks print jobs for synchronous writing unless they target the Microsoft XPS Document Writer;
 * all three stages return true.
 */
namespace Sollavo.Runtime.Printing.Services
{
    using System;
    using System.ComponentModel.Composition;
    using Core;
    using Core.Model;
    using Models;
    using ViewModels;

    [Export(typeof(IPrintJobProcessor))]
    public class MsXpsPrintQueuePrintJobProcessor : IPrintJobProcessor
    {
        /// <summary>
        /// Matched against the job's print device name, ignoring case.
        /// </summary>
        public const string PrinterName = "Microsoft XPS Document Writer";

        public int Rank
        {
            get { return 2; }
        }

        public bool PreProcess(IPrintJob printJob)
        {
            // Uses an invariant, case-insensitive comparison; a job with no device is left
            // unmarked, and only a device with a different name sets the flag.
            if (printJob.PrintDevice != null && String.Compare(printJob.PrintDevice.Name, PrinterName, StringComparison.InvariantCultureIgnoreCase) != 0)
            {
                printJob.RequiresSynchronousWrite = true;
            }

            return true;
        }

        public bool Process(IPrintJob printJob, bool wasCancelled, IProgressViewModel<PrintingProcessEventArgs> progress = null)
        {
            return true;
        }

        public bool PostProcess(IPrintJob printJob, bool wasCancelled, IProgressViewModel<PrintingProcessEventArgs> progress = null)
        {
            return true;
        }
    }
}
