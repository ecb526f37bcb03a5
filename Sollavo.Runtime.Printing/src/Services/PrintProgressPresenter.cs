/*
 * Shows a progress dialog for each print run and reports when it closes. Connect subscribes to the
 * print services' ShowProgressDialog request and answers it with a new view model. The dialog
 * itself is created only when that view model reports Started: its Loaded handler signals the wait
 * handle carried in the Started args. Canceled or failed runs set a shared error flag, which the
 * Closed handler passes on through ProgressDialogClosed.
 */
using System;
using System.Threading;
using System.Windows;
using Gibraltar.Agent;
using Sollavo.Core.Model;
using Sollavo.Runtime.Printing.ViewModels;
using Sollavo.Runtime.Windows;
using Sollavo.UI.Wpf.UI.Progress;
using Application = System.Windows.Application;

namespace Sollavo.Runtime.Printing.Services
{
    public class PrintProgressPresenter : IPrintProgressPresenter
    {
        /// <summary>
        /// True once the current run was canceled or completed with an error message; reset on
        /// Started and read when the dialog closes.
        /// </summary>
        private bool _error;
        /// <summary>
        /// Wait handle from the latest Started event, signaled when the dialog has loaded.
        /// </summary>
        private ManualResetEvent _notifyProgressLoaded;

        public void Connect(IPrintServices printServices)
        {
            // Each request gets its own view model, returned through e.Item, so handlers below
            // belong to that one run.
            printServices.ShowProgressDialog += (s, e) =>
            {
                var progressViewModel = new PrintingProcessViewModel();
                progressViewModel.ProgressChanged += (s2, e2) =>
                {
                    var printingProcessEventArgs = e2.Data;

                    switch (printingProcessEventArgs.Event)
                    {
                        case PrintingEvent.Started:
                        {
                            // One dialog per print run: PrintServices reports Started once and
                            // waits until the dialog has loaded. Reset here so a previous run's
                            // failure is not reported for this one.
                            _error = false;
                            _notifyProgressLoaded = printingProcessEventArgs.NotifyProgressLoaded;
                            // Subscribed on every Started; the handler always sets Cancel to true.
                            progressViewModel.CancelPrintingConfirmationEvent += CancelPrintingConfirmationEventHandler;

                            var dialog = new ProgressDialog<PrintingProcessEventArgs>(progressViewModel)
                            {
                                Owner = Application.Current.GetCurrentActiveWindow()
                            };
                            dialog.Loaded += DialogLoaded;
                            dialog.Closed += DialogClosed;

                            try
                            {
                                // ShowDialog blocks until the dialog closes, while Show returns at
                                // once and leaves the dialog open.
                                if (printingProcessEventArgs.ShowProgressModal)
                                {
                                    dialog.ShowDialog();
                                }
                                else
                                {
                                    dialog.Show();
                                }
                            }
                            catch (OutOfMemoryException ex)
                            {
                                Log.Warning(ex, LogWriteMode.Queued, nameof(PrintProgressPresenter), "progressViewModel.ProgressChanged", "Out of memory");
                            }
                            catch (ArgumentNullException ex)
                            {
                                Log.Warning(ex, LogWriteMode.Queued, nameof(PrintProgressPresenter), "progressViewModel.ProgressChanged", "SafeHandle is null");
                            }
                        }
                        break;
                        case PrintingEvent.Canceled:
                        // The guard lets an OperationCompleted with a null, empty or whitespace
                        // error message fall through to default, leaving _error unchanged.
                        case PrintingEvent.OperationCompleted when !string.IsNullOrWhiteSpace(printingProcessEventArgs.ErrorMessage):
                            _error = true;
                            break;
                        default:
                            break;
                    }
                };
                // Copies the property's current value; changing the property later does not affect
                // this view model.
                progressViewModel.CloseProgressWindowAfterPrinting = ClosePrintProgressDialogAfterPrinting;
                e.Item = progressViewModel;
            };
        }

        /// <summary>
        /// _error is evaluated here and handed to BeginInvoke as an argument, so the posted call
        /// receives the flag as it was at close time.
        /// </summary>
        private void DialogClosed(object sender, EventArgs e)
        {
            // We need to use a dispatcher invoke, in order to allow the dialog to close, before notifying
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action<bool>(OnProgressDialogClosed), _error);
        }

        private void CancelPrintingConfirmationEventHandler(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Always sets Cancel to true, whatever the sender is.
            e.Cancel = true;
        }

        /// <summary>
        /// Called when the progress window has been loaded
        /// </summary>
        private void DialogLoaded(object sender, RoutedEventArgs e)
        {
            // When the Started args carried no wait handle, there is nothing to signal.
            if (_notifyProgressLoaded == null)
            {
                return;
            }

            // Releases the thread waiting for the dialog to finish loading before printing
            // continues.
            _notifyProgressLoaded.Set();
        }

        public bool ClosePrintProgressDialogAfterPrinting { get; set; }

        /// <summary>
        /// Raised on the dispatcher after the dialog closes, with true when the run was canceled or
        /// reported an error.
        /// </summary>
        public event Action<bool> ProgressDialogClosed;

        private void OnProgressDialogClosed(bool error)
        {
            ProgressDialogClosed?.Invoke(error);
        }
    }
}
