/*
 * Connects to print services and raises ProgressDialogClosed with a bool when the progress dialog
 * closes.
 */
namespace Sollavo.Runtime.Printing.Services
{
    using System;

    public interface IPrintProgressPresenter
    {
        void Connect(IPrintServices printServices);
        bool ClosePrintProgressDialogAfterPrinting { get; set; }

        event Action<bool> ProgressDialogClosed;
    }
}
