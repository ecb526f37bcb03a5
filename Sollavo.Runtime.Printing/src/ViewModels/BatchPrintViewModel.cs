/*
 * View model for a batch print dialog that holds the printing order, which copies of each return
 * to print and the batch size, and raises PropertyChanged through ViewModelHelpers.Notify so bound
 * controls refresh. The constructor seeds the copy flags from a PrintCopyTypes flags value. Each
 * copy setter also re-announces CanPrint, which stays true while at least one copy is selected.
 * Printer setup is routed out by publishing a ChangePrinterEvent on the event aggregator, and
 * preferences by running the statically imported ShowPreferences command.
 */
using System;
using System.ComponentModel;
using Prism.Commands;
using Prism.Events;
using Sollavo.Core.Model;
using Sollavo.Runtime.Printing.Preferences;
using static Sollavo.Taxes.DelegateCommands;

namespace Sollavo.Runtime.Printing.ViewModels
{
    public class BatchPrintViewModel: IBatchPrintViewModel, INotifyPropertyChanged
    {
        private int _noReturnsInBatch;
        private BatchPrintingOrderType _printingOrder;
        private bool _printFilingCopy;
        private bool _printClientCopy;
        private bool _printPreparerCopy;
        private bool _printCustomCopy;
        /// <summary>
        /// Used by ShowPrintSetupDialog to publish events; the public EventAggregator property can
        /// replace it, which changes where later events go.
        /// </summary>
        private IEventAggregator _eventAggregator;
        private bool _canChangePrintCopies;

        public event PropertyChangedEventHandler PropertyChanged;

        public BatchPrintViewModel(IEventAggregator eventAggregator, PrintCopyTypes defaultPrintCopies)
        {
            _eventAggregator = eventAggregator;

            ShowPrinterSetup = new DelegateCommand<object>(ShowPrintSetupDialog);

            // The command parameter is discarded because ShowBatchPrintPreferencesDialog takes no
            // argument.
            ShowBatchPrintPreferences = new DelegateCommand<object>(_ => ShowBatchPrintPreferencesDialog());

            PrintingOrder = BatchPrintingOrderType.CompanyName;

            // Each flag is tested on its own, so a combined value such as Filing | Client sets
            // both properties, and any copy whose flag is absent keeps its default of false.
            if (defaultPrintCopies.HasFlag(PrintCopyTypes.Filing))
            {
                PrintFilingCopy = true;
            }

            if (defaultPrintCopies.HasFlag(PrintCopyTypes.Preparer))
            {
                PrintPreparerCopy = true;
            }

            if (defaultPrintCopies.HasFlag(PrintCopyTypes.Client))
            {
                PrintClienCopy = true;
            }

            if (defaultPrintCopies.HasFlag(PrintCopyTypes.Custom))
            {
                PrintCustomCopy = true;
            }
            // Assigned through the field rather than the property, so no change notification is
            // raised for it here.
            _canChangePrintCopies = true;
        }

        /// <summary>
        /// The number of Returns in the current batch
        /// </summary>
        public int NumberReturnsInBatch
        {
            get => _noReturnsInBatch;
            // Title is built from this count on each read; this setter raises no PropertyChanged
            // for either member.
            set => _noReturnsInBatch = value;
        }

        public IEventAggregator EventAggregator
        {
            get { return _eventAggregator; }
            set { _eventAggregator = value; }
        }

        public String Title => "Returns Marked for Printing: " + _noReturnsInBatch;

        public BatchPrintingOrderType PrintingOrder
        {
            get { return _printingOrder; }
            set
            {
                _printingOrder = value; 
                ViewModelHelpers.Notify(PropertyChanged, this, nameof(PrintingOrder));
            }
        }

        // Which copies of the return to print
        public bool PrintFilingCopy
        {
            get { return _printFilingCopy; }
            set 
            {
                _printFilingCopy = value;
                ViewModelHelpers.Notify(PropertyChanged, this, nameof(PrintFilingCopy));
                // CanPrint has no backing field, so every copy setter must announce it for
                // bindings to re-read the combined value.
                ViewModelHelpers.Notify(PropertyChanged, this, nameof(CanPrint));
            }
        }

        public bool PrintClienCopy
        {
            get { return _printClientCopy; }
            set 
            {
                _printClientCopy = value;
                ViewModelHelpers.Notify(PropertyChanged, this, nameof(PrintClienCopy));
                ViewModelHelpers.Notify(PropertyChanged, this, nameof(CanPrint));
            }
        }

        public bool PrintPreparerCopy
        {
            get { return _printPreparerCopy; }
            set 
            {
                _printPreparerCopy = value;
                ViewModelHelpers.Notify(PropertyChanged, this, nameof(PrintPreparerCopy));
                ViewModelHelpers.Notify(PropertyChanged, this, nameof(CanPrint));
            }
        }

        public bool PrintCustomCopy
        {
            get { return _printCustomCopy; }
            set
            {
                _printCustomCopy = value;
                ViewModelHelpers.Notify(PropertyChanged, this, nameof(PrintCustomCopy));
                ViewModelHelpers.Notify(PropertyChanged, this, nameof(CanPrint));
            }
        }

        /// <summary>
        /// Has no effect on the copy properties themselves; it is only stored and announced.
        /// </summary>
        public bool CanChangePrintCopies
        {
            get { return _canChangePrintCopies; }
            set
            {
                _canChangePrintCopies = value;
                ViewModelHelpers.Notify(PropertyChanged, this, nameof(CanChangePrintCopies));
            }
        }

        /// <summary>
        /// Example: with Filing true and the other three false this yields true; clearing Filing
        /// makes all four false and it yields false.
        /// </summary>
        public bool CanPrint => PrintFilingCopy || PrintClienCopy || PrintPreparerCopy || PrintCustomCopy;

        public DelegateCommand<object> ShowPrinterSetup { get; private set; }

        public DelegateCommand<object> ShowBatchPrintPreferences { get; private set; }

        public void ShowPrintSetupDialog(object source)
        {
            // The command parameter is passed through unchanged as the event payload to
            // subscribers of ChangePrinterEvent.
            _eventAggregator.GetEvent<Taxes.Messages.ChangePrinterEvent>().Publish(source);
        }

        public void ShowBatchPrintPreferencesDialog()
        {
            // Runs the shared ShowPreferences command with a fixed argument, so this view model
            // itself keeps no preference state.
            ShowPreferences.Execute("Print, Hyperlink");
        }
    }
}
