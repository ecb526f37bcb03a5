/*
 * Every read is forwarded to the adaptor, which owns the items; this class adds only a key-ordered
 * view and answers each change request with NotSupportedException. GetOrCreateItem therefore
 * succeeds only for keys the adaptor already holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core;
using Sollavo.Core.Collections;

namespace Sollavo.Runtime.Presentation.Records
{
    /// <summary>
    /// A read-only item provider over the array of a stored record: items can be found and
    /// enumerated, never created, re-keyed or deleted.
    /// </summary>
    public class ArrayItemProvider<TKey, TItem> : IItemProvider<TKey, TItem>
        where TKey : IComparable<TKey>, IEquatable<TKey>
        where TItem : IIdentifiable<TKey>
    {
        private readonly IArrayItemAdaptor<TKey, TItem> _adaptor;

        public ArrayItemProvider(IArrayItemAdaptor<TKey, TItem> adaptor)
        {
            _adaptor = adaptor;
        }

        public int Count => _adaptor.Count;

        public IEnumerable<TItem> Items => _adaptor.Items;

        /// <summary>
        /// Sorted by Id with the key type's default comparer, which uses its
        /// IComparable&lt;TKey&gt;; the sort runs again on each enumeration.
        /// </summary>
        public IEnumerable<TItem> SortedItems => _adaptor.Items.OrderBy(item => item.Id);

        public TItem GetItem(TKey key)
        {
            return _adaptor.GetItem(key);
        }

        public TItem GetOrCreateItem(TKey key, out bool created)
        {
            // Always false: an item can only be found here, never made.
            created = false;
            TItem item = _adaptor.GetItem(key);
            // A missing key throws instead of returning null, so a caller expecting
            // create-on-demand cannot mistake a fixed array for a growable one.
            if (item == null)
            {
                throw new NotSupportedException("Items of a stored record cannot be created.");
            }
            return item;
        }

        public bool ChangeKey(TKey oldKey, TKey newKey)
        {
            throw new NotSupportedException("Items of a stored record cannot be re-keyed.");
        }

        public bool Delete(TKey key)
        {
            throw new NotSupportedException("Items of a stored record cannot be deleted.");
        }

        public bool IsReadOnly => true;
    }
}
