/*
 * Maps form keys and per-array row numbers: form keys in the map are redirected and all others
 * pass through unchanged. Row mappings are recorded per form key and array name by
 * RegisterArrayMapping and read back as CasPropertyMap views. RemapForms swaps in new form pairs
 * but keeps the row mappings of a CasActivityMap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Runtime.Structure.Forms.Common;

namespace Sollavo.Runtime.Structure.Forms.Data
{
    public class CasActivityMap : IActivityMap
    {
        private readonly Dictionary<FormKey, FormKey> _map;

        public CasActivityMap(params KeyValuePair<FormKey, FormKey>[] keyValuePair) : this(keyValuePair.AsEnumerable())
        {
        }

        /// <summary>
        /// Keyed by (form key, array name); Tuple compares its components, so equal pairs reach the
        /// same inner row dictionary.
        /// </summary>
        private Dictionary<Tuple<FormKey, string>, Dictionary<int, int>> _propertyMap = new Dictionary<Tuple<FormKey, string>, Dictionary<int, int>>();

        public CasActivityMap(IEnumerable<KeyValuePair<FormKey, FormKey>> keyValuePair)
        {
            _map = keyValuePair.ToDictionary(p => p.Key, p => p.Value);
        }

        public static CasActivityMap RemapForms(IActivityMap original, IEnumerable<KeyValuePair<FormKey, FormKey>> keyValuePair)
        {
            var map = new CasActivityMap(keyValuePair);
            var casActivityMap = original as CasActivityMap;
            if (casActivityMap != null)
            {
                // The copy holds the same inner row dictionaries as the original, so later
                // registrations for an array mapped in both also show in the original.
                map._propertyMap = new Dictionary<Tuple<FormKey, string>, Dictionary<int, int>>(casActivityMap._propertyMap);
            }

            return map;
        }

        public FormKey MapForm(FormKey key)
        {
            return _map.ContainsKey(key) ? _map[key] : key;
        }

        public IPropertyMap GetPropertyMapForArray(FormKey key, string array)
        {
            var fullKey = Tuple.Create(key, array);

            if (!_propertyMap.ContainsKey(fullKey))
            {
                return DefaultPropertyMap.Default;
            }

            // The view wraps the live dictionary, so rows registered afterwards still show through
            // it.
            return new CasPropertyMap(_propertyMap[fullKey]);
        }

        public void RegisterArrayMapping(FormKey key, string array, int row, int mappedRow)
        {
            var fullKey = Tuple.Create(key, array);
            Dictionary<int, int> propertyRecord;

            if (!_propertyMap.TryGetValue(fullKey, out propertyRecord))
            {
                propertyRecord = new Dictionary<int, int>();
                _propertyMap[fullKey] = propertyRecord;
            }

            propertyRecord[row] = mappedRow;
        }
    }
}
