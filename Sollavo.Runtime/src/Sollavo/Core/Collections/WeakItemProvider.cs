/*
 * Caches items per key through weak references, so an item can be garbage collected while its key
 * stays in the dictionary. GetOrCreateItem calls the factory for a key that is missing or whose
 * item has been collected. ChangeKey lets the changeKey callback update the item and then moves
 * its entry to the new key. Dead entries remain until CleanUpOldReferences removes them, and Count
 * and Items skip them meanwhile.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Core.Collections
{
    public class WeakItemProvider<TKey, TItem> : IItemProvider<TKey, TItem>
        where TKey : IComparable<TKey>, IEquatable<TKey>
        where TItem : class, IIdentifiable<TKey>
    {
        private readonly Func<TKey, TItem> _factory;
        private readonly Dictionary<TKey, WeakReference> _references;
        private readonly Action<TItem, TKey> _changeKey;

        public WeakItemProvider(Func<TKey, TItem> factory, Action<TItem, TKey> changeKey)
        {
            _references = new Dictionary<TKey, WeakReference>();
            _factory = factory;
            _changeKey = changeKey;
        }

        public WeakItemProvider(IEqualityComparer<TKey> keyComparer, Func<TKey, TItem> factory,
            Action<TItem, TKey> changeKey)
        {
            _references = new Dictionary<TKey, WeakReference>(keyComparer);
            _factory = factory;
            _changeKey = changeKey;
        }

        public int Count => _references.Count(w => w.Value.IsAlive);
        public IEnumerable<TItem> Items => _references.Select(r => r.Value.Target as TItem).Where(r => r != null);


        /// <summary>
        /// Only drops the entry; the item itself is left untouched.
        /// </summary>
        public bool Delete(TKey newKey)
        {
            return _references.Remove(newKey);
        }

        /// <summary>
        /// Throws KeyNotFoundException when oldId is absent. An entry already under newId is
        /// overwritten if its item is dead; if that item is alive, the ArgumentException is
        /// rethrown after the oldId entry has already been removed. Otherwise it returns the Remove
        /// result, which is true because the key was just found.
        /// </summary>
        public bool ChangeKey(TKey oldId, TKey newId)
        {
            if (_references.TryGetValue(oldId, out var wr))
            {
                if (wr.Target is TItem item)
                {
                    _changeKey(item, newId);
                }
                var removed = _references.Remove(oldId);
                try
                {
                    _references.Add(newId, wr);
                }
                catch (ArgumentException)
                {
                    if (_references.TryGetValue(newId, out var newWr))
                    {
                        if (newWr.IsAlive)
                            throw;
                        _references[newId] = wr;
                    }
                }
                return removed;

            }
            throw new KeyNotFoundException("Object with that reference not found when changing reference id: "+oldId.ToString());
        }

        public TItem GetItem(TKey id)
        {
            return _references.TryGetValue(id, out var wr) ? (TItem)wr.Target : null;
        }

        /// <summary>
        /// A dead entry counts as missing: the factory builds a fresh item, its weak reference
        /// replaces the old one, and created is set to true.
        /// </summary>
        public TItem GetOrCreateItem(TKey id, out bool created)
        {
            TItem item;
            if (_references.TryGetValue(id, out var wr))
            {
                item = (TItem)wr.Target;
            }
            else
            {
                item = null;
            }
            if (item == null)
            {
                created = true;
                item = _factory(id);
                wr = new WeakReference(item);
                _references[id] = wr;
                return item;
            }
            else
            {
                created = false;
                return item;
            }
        }

        public void CleanUpOldReferences()
        {
            // Keys are copied to a list first because removing from the dictionary while
            // enumerating it would throw.
            _references.Where(r => !r.Value.IsAlive).Select(r => r.Key).ToList().ForEach(key => _references.Remove(key));
        }

        public IEnumerable<TItem> SortedItems => _references.Select(r => r.Value.Target as TItem).Where(r => r != null).OrderBy(t => t.Id);

        public bool IsReadOnly => false;
    }
}
