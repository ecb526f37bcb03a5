/*
 * Returns the 1-based row whose association RowId equals the GUID parsed from rowId, or -1 for
 * null or empty associations, text that does not parse as a GUID, or no match.
 */
using System;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    public static class IRowAssociationsExtensions
    {
        public static int Lookup(this IRowAssociations rowAssociations, string rowId)
        {
            Guid uniqueId;
            if (rowAssociations == null || rowAssociations.NumRows <= 0 || !Guid.TryParse(rowId, out uniqueId))
                return -1;

            // Linear scan from row 1, so the first matching row is returned.
            for (var rowNum = 1; rowNum <= rowAssociations.NumRows; rowNum++)
            {
                var association = rowAssociations.AssociatedRow(rowNum);
                if (uniqueId.Equals(association.RowId))
                    return rowNum;
            }

            return -1;
        }
    }
}
