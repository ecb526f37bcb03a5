/*
 * Exposes a sequence of drop tables.
 */
using Sollavo.Runtime.Presentation;
using System.Collections.Generic;

namespace Sollavo.Runtime.UI.ViewModel
{
    public interface IDropTableProvider
    {
        IEnumerable<DropTable> DropTables { get; }
    }
}
