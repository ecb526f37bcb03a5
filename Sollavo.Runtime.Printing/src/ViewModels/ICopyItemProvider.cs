/*
 * Builds a copy item view model for a named copy from a context, a model, printers and a device
 * name, and picks which copy items to consider for printing.
 */
namespace Sollavo.Runtime.Printing.ViewModels
{
    using System.Collections.Generic;

    using Sollavo.Runtime.Printing.Models;

    public interface ICopyItemProvider
    {
        string CopyName { get; }
        CopyItemViewModel Resolve(IPrintContext printContext, IPrintCopyItem copyItemModel, IEnumerable<IPrintDevice> printers, string printDeviceName);
        bool ControlsPrintingSelection();
        IEnumerable<CopyItemViewModel> ConsiderForPrinting(CopyItemViewModel selected, IEnumerable<CopyItemViewModel> all);
    }
}
