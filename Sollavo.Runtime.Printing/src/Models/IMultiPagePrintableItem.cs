using System.Collections.Generic;

namespace Sollavo.Runtime.Printing.Models
{
    /// <summary>
    /// Represents printable content that allocated across more than one page and should
    /// be expanded into one or more IFlowPrintableStackItem instances
    /// </summary>
    public interface IMultiPagePrintableItem : IPrintableItemBase, IIsFormSource, IPrintableWatermarkSupport
    {
        /// <summary>
        /// The overload taking a layout lets the split into pages depend on the device's printable
        /// size.
        /// </summary>
        IEnumerable<IPrintableItem> CreatePrintableItems();
        IEnumerable<IPrintableItem> CreatePrintableItems(IPrintLayout printLayout);
    }
}
