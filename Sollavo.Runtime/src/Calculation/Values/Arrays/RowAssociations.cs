/*
 * Holds an ordered, 1-based list of row associations, each tying a row id to an array id, and
 * finds where an old association now sits. InitializeFrom replaces the contents with new copies of
 * another list's entries. Lookup returns the 1-based position of the first matching entry, or 0
 * when none matches.
 */
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    public class RowAssociations : IRowAssociations
    {
        private readonly List<RowAssociation> _rowAssociations = new List<RowAssociation>();

        public int NumRows
        {
            get { return _rowAssociations.Count; }
        }

        public RowAssociation AssociatedRow(int rowNum)
        {
            if (rowNum > _rowAssociations.Count)
            {
                return null;
            }

            return _rowAssociations[rowNum - 1];
        }

        public void InitializeFrom( IRowAssociations other )
        {
            _rowAssociations.Clear();
            for ( var i = 1; i <= other.NumRows; i++ )
            {
                var info = other.AssociatedRow( i );
                _rowAssociations.Add( new RowAssociation( info.ArrayUniqueId, info.RowUniqueId, info.AssociatedArray ) );
            }
        }

        internal int Lookup(RowAssociation oldRowAssoc)
        {
            // Array ids are compared only when the list mixes rows from more than one array or the
            // old array id is blank. For example, when every entry comes from array "A", a row id
            // match alone is enough.
            var useArrayMatch = _rowAssociations.Select(x => x.ArrayUniqueId).Distinct().ToArray().Length > 1
                                || string.IsNullOrWhiteSpace( oldRowAssoc.ArrayUniqueId );
            for (var i = 1; i <= _rowAssociations.Count; i++)
            {
                var rowAssoc = _rowAssociations[i - 1];
                if (oldRowAssoc.RowUniqueId == rowAssoc.RowUniqueId )
                {
                    if ( !useArrayMatch || ( oldRowAssoc.ArrayUniqueId == rowAssoc.ArrayUniqueId ) )
                    {
                        return i;
                    }
                }
            }

            return 0;
        }
 
    }
}
