/*
 * Resolves an item's selection as a bool?, so null is a third answer beside true and false.
 */
namespace Sollavo.Runtime.Printing.Services
{
    using Sollavo.Runtime.Printing.Models;

    public interface IPrintSelectionResolver
    {
        bool? ResolveSelection(IPrintableItemBase printableItem);
    }
}
