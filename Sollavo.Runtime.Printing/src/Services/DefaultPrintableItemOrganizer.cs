/*
 * Organizer that hands back the given sequence as is, in the same order and without enumerating
 * it.
 */
namespace Sollavo.Runtime.Printing.Services
{
    using Models;
    using System.Collections.Generic;


    public class DefaultPrintableItemOrganizer : IPrintableItemOrganizer
    {
        public IEnumerable<IPrintableItemBase> Organize(IEnumerable<IPrintableItemBase> items)
        {
            return items;
        }
    }
}
