/*
 * Pairs each printing event with a Fire method, so holders of this interface can both subscribe to
 * and raise progress and completion notices.
 */
namespace Sollavo.Runtime.Printing.Models
{
    using System;

    using Sollavo.Runtime.Printing.ViewModels;

    public interface IPrintProgressProxy
    {
        event EventHandler<EventArgs<PrintingProcessEventArgs>> ProgressChanged;
        void FireProgressChangedEvent(PrintingProcessEventArgs args);

        event Action<string, bool> PrintingCompleted;
        void FirePrintingCompletedEvent(string jobId, bool cancelAllPrinting);
    }
}
