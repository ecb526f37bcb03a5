/*
 * Organize maps a sequence of printable items to another sequence of printable items.
 */
namespace Sollavo.Runtime.Printing.Services
{
    using System.Collections.Generic;

    using Sollavo.Runtime.Printing.Models;

    public interface IPrintableItemOrganizer
    {
        IEnumerable<IPrintableItemBase> Organize(IEnumerable<IPrintableItemBase> items);
    }
}
