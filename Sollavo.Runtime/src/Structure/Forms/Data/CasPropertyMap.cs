/*
 * Wraps a row dictionary as a property map: mapped rows translate and unmapped rows pass through,
 * so with {2→5} row 2 reads 5 and row 3 reads 3.
 */
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Runtime.Structure.Forms.Data
{
    public class CasPropertyMap : IPropertyMap
    {
        private readonly Dictionary<int, int> _map;

        public CasPropertyMap(Dictionary<int, int> map)
        {
            _map = map;
        }

        public int this[int index]
        {
            get
            {
                if (!_map.ContainsKey(index))
                {
                    return index;
                }

                return _map[index];
            }
        }

        public int GetLargestMappedRow()
        {
            // Max throws on an empty dictionary; dictionaries created by CasActivityMap get an
            // entry as soon as they are created.
            return _map.Values.Max();
        }

        public IEnumerable<int> GetMappedRows()
        {
            return _map.Keys;
        }
    }
}
