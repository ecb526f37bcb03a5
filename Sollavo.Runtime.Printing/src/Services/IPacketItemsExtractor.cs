/*
 * Lists packages and, for a given package and copy name, the tree items of its template.
 */
namespace Sollavo.Runtime.Printing.Services
{
    using System.Collections.Generic;

    using Sollavo.Runtime.Printing.ViewModels.PrintPackets;
    
    public interface IPacketItemsExtractor
    {
        IEnumerable<string> GetPackages();
        IEnumerable<PrintPacketsTreeItemViewModel> GetTemplateItems(string package, string copy);
    }
}
