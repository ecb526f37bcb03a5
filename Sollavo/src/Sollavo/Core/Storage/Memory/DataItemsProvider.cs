/*
 * Keeps DataItems in a dictionary keyed by Variant and supports lookup, create-on-demand, deletion
 * and re-keying. Each stored item's Id is kept equal to its dictionary key, including after
 * ChangeKey.
 */
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Collections;
using Sollavo.Core.Values;

namespace Sollavo.Core.Storage.Memory
{
    public class DataItemsProvider : IItemProvider<Variant, DataItem>
    {
        #region Fields

        private readonly Dictionary<Variant, DataItem> _innerContainer;

        #endregion Fields

        #region Constructors

        public DataItemsProvider()
        {
            _innerContainer = new Dictionary<Variant, DataItem>();
        }

        #endregion Constructors

        #region Properties

        public IEnumerable<DataItem> Items
        {
            get { return _innerContainer.Values; }
        }

        public int Count
        {
            get { return _innerContainer.Count; }
        }

        /// <summary>
        /// The items are sorted by Id again on every enumeration, using the default comparer for
        /// Variant.
        /// </summary>
        public IEnumerable<DataItem> SortedItems { get { return Items.OrderBy(df => df.Id); } }

        #endregion Properties

        #region Methods

        public DataItem GetItem(Variant key)
        {
            // A missing key leaves result at its default, so the method returns null instead of
            // throwing.
            _innerContainer.TryGetValue(key, out var result);
            return result;
        }

        /// <summary>
        /// The out value created is true only when this call added the item; for an existing key,
        /// the stored item is returned unchanged.
        /// </summary>
        public DataItem GetOrCreateItem(Variant key, out bool created)
        {
            created = false;

            if (!_innerContainer.ContainsKey(key))
            {
                created = true;
                _innerContainer[key] = new DataItem(key);
            }

            return GetItem(key);
        }

        public bool ChangeKey(Variant oldKey, Variant newKey)
        {
            if (_innerContainer.ContainsKey(oldKey))
            {
                var container = GetItem(oldKey);
                // The old entry is removed before the item is stored under the new key. If newKey
                // is already present, that entry is overwritten: ChangeKey(1, 2) with items at
                // both 1 and 2 leaves only the former item 1, now with Id 2.
                Delete(oldKey);
                container.Id = newKey;
                _innerContainer[newKey] = container;
                return true;
            }

            return false;
        }

        public bool Delete(Variant key)
        {
            if (_innerContainer.ContainsKey(key))
            {
                _innerContainer.Remove(key);
                return true;
            }

            return false;
        }

        public bool IsReadOnly { get { return false; } }

        #endregion Methods
    }
}
