/*
 * Collects drop tables in insertion order and exposes them read-only until they are cleared.
 */
namespace Sollavo.Runtime.UI.ViewModel
{
    using System.Collections.Generic;

    using Sollavo.Runtime.Presentation;

    public class DropTableProvider : IDropTableProvider
    {
        public IEnumerable<DropTable> DropTables
        {
            get { return _dropTables; }
        }

        public void AddDropTable(DropTable dropTable)
        {
            _dropTables.Add(dropTable);
        }

        public void Clear()
        {
            _dropTables.Clear();
        }

        private readonly List<DropTable> _dropTables = new List<DropTable>();
    }
}
