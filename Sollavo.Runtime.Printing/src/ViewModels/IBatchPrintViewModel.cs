/*
 * View model for batch printing that notifies property changes. It holds the title, print order,
 * four copy switches, batch size, a Prism event aggregator and whether copies can change.
 */
namespace Sollavo.Runtime.Printing.ViewModels
{
    using System.ComponentModel;

    using Prism.Events;

    public interface IBatchPrintViewModel : INotifyPropertyChanged
    {
        string Title { get; }
        BatchPrintingOrderType PrintingOrder { get; set; }

        bool PrintFilingCopy { get; set; }

        bool PrintClienCopy { get; set; }
        bool PrintPreparerCopy { get; set; }
        bool PrintCustomCopy { get; set; }

        int NumberReturnsInBatch { get; set; }

        IEventAggregator EventAggregator { get; set; }

        bool CanChangePrintCopies { get; set; }
    }
}
