/*
 * Keeps an ordered list of records, where each record is an ordered list of name strings, and
 * converts it from and back to a nested RuntimeValue list. The constructor unpacks an outer list
 * whose items are themselves lists. InsertAt pads missing positions and holds the count at a
 * limit. ToRuntimeValue rebuilds the same two-level shape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.IntelliForms.Profiles
{
    public class ProfileCellsMultiRecordTracker
    {
        private readonly IList<IList<string>> _names = new List<IList<string>>();

        /// <summary>
        /// An unset value leaves zero records; otherwise each item of the outer list becomes one
        /// record holding the string form of each of its items.
        /// </summary>
        public ProfileCellsMultiRecordTracker(RuntimeValue val)
        {
            if (val.IsUnset)
                return;

            IEnumerable<Variant> recordValue = val.AsValueList;

            foreach (Variant record in recordValue)
            {
                var recordNames = record.AsValueList.Select(n => n.ToString()).ToList();
                _names.Add(recordNames);
            }
        }

        public int NumRecords()
        {
            return _names.Count;
        }

        public void RemoveAt(int index)
        {
            _names.RemoveAt(index);
        }

        public void InsertAt(int index, IEnumerable<string> names, int max)
        {
            if (index < 0)
                return;
            // Pads with empty records so an index past the end still lands at that position; e.g.
            // with 2 records and index 5, three empty records are added and the new record goes in
            // at 5.
            while (_names.Count < index)
            {
                _names.Add(Enumerable.Empty<string>().ToList());
            }
            // Once the count has reached max, one record is removed before inserting, so the
            // insert replaces rather than grows; e.g. max 3, count 3, index 1 removes record 1 and
            // puts the new one there. The index is clamped to the last record so the removal stays
            // in range.
            if (_names.Count >= max && _names.Count > 0)
            {
                index = Math.Min(index, _names.Count - 1);
                RemoveAt(index);
            }
            _names.Insert(index, names.ToList());
        }

        public IEnumerable<string> NamesAt(int index)
        {
            // An out-of-range index gives an empty sequence instead of throwing.
            if (index >= 0 && index < _names.Count)
            {
                return _names.ElementAt(index);
            }
            return Enumerable.Empty<string>();
        }

        public RuntimeValue ToRuntimeValue()
        {
            IList<RuntimeValue> records = new List<RuntimeValue>();
            foreach (IList<string> rec in _names)
            {
                var val = RuntimeValue.Create(rec.Select(RuntimeValue.Create));
                records.Add(val);
            }
            return RuntimeValue.Create(records.AsEnumerable());
        }

        /// <summary>
        /// Builds one record's value from the given names without reading or changing tracker
        /// state.
        /// </summary>
        public RuntimeValue ToRuntime(IEnumerable<string> names)
        {
            return RuntimeValue.Create(names.Select(RuntimeValue.Create));

        }
    }
}
