/*
 * Identity property map used when no rows are mapped: each row reads as itself, there are no
 * mapped rows, and the largest mapped row reports 0.
 */
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Runtime.Structure.Forms.Data
{
    public class DefaultPropertyMap : IPropertyMap
    {
        public static readonly IPropertyMap Default = new DefaultPropertyMap();

        public int this[int index]
        {
            get { return index; }
        }

        public int GetLargestMappedRow()
        {
            return 0;
        }

        public IEnumerable<int> GetMappedRows()
        {
            return Enumerable.Empty<int>();
        }
    }
}
