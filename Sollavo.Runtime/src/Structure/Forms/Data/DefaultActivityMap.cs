/*
 * Identity activity map: forms map to themselves, every array uses DefaultPropertyMap, and only
 * row mappings that leave the row unchanged are accepted.
 */
using System;
using Sollavo.Runtime.Structure.Forms.Common;

namespace Sollavo.Runtime.Structure.Forms.Data
{
    public class DefaultActivityMap : IActivityMap
    {
        public static DefaultActivityMap Default = new DefaultActivityMap();

        public FormKey MapForm(FormKey key)
        {
            return key;
        }

        public IPropertyMap GetPropertyMapForArray(FormKey key, string array)
        {
            return DefaultPropertyMap.Default;
        }

        public void RegisterArrayMapping(FormKey key, string array, int row, int mappedRow)
        {
            if (row == mappedRow)
            {
                // We're actually mapping to the same index, no need to register or do anything.
                return;
            }

            // This map has nowhere to store a real remapping, so it rejects it rather than
            // dropping it; CasActivityMap is the map that records them.
            throw new InvalidOperationException($"Cannot map row {row} to {mappedRow} for array {array} using {GetType().Name}");
        }
    }
}
