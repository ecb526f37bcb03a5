/*
 * Stores copy items: lists them, finds one by name, deletes one with a bool result, and saves or
 * updates, each of which returns an item.
 */
namespace Sollavo.Runtime.Printing.Storage
{
    using System.Collections.Generic;
    using Sollavo.Runtime.Printing.Models;

    public interface IPrintCopyRepository
    {
        IEnumerable<IPrintCopyItem> PrintCopyItems { get; }
        IPrintCopyItem GetPrintCopy(string name);
        bool Delete(IPrintCopyItem packet);
        IPrintCopyItem Save(IPrintCopyItem packet);
        IPrintCopyItem Update(IPrintCopyItem oldItem, IPrintCopyItem newItem);
    }
}
