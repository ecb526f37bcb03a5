using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Collections;
using Sollavo.Core.Identity;

namespace Sollavo.Core.Storage
{
    /// <summary>
    /// Represents an item provider that contains zero or more child-item providers.
    /// </summary>
    /// <typeparam name="TItem">The item type managed by the item provider.</typeparam>
    public class CompositeItemProvider<TKey, TItem, TSubKey> : IItemProvider<TKey, TItem>
        where TKey : IComparable<TKey>, IEquatable<TKey>
        where TItem : IIdentifiable<TKey>
    {
        /// <summary>
        /// Maps a full key to the sub-key that chooses the inner provider; every lookup goes
        /// through it.
        /// </summary>
        private readonly Func<TKey, TSubKey> _extractSubKey;
        /// <summary>
        /// One inner provider per sub-key; Dictionary rules make a duplicate sub-key throw on add.
        /// </summary>
        private readonly IDictionary<TSubKey, IItemProvider<TKey, TItem>> _innerProviders = new Dictionary<TSubKey, IItemProvider<TKey, TItem>>();



        public CompositeItemProvider(Func<TKey, TSubKey> extractSubKey)
        {
            _extractSubKey = extractSubKey;
        }

        /// <summary>
        /// Gets the number of items in the provider.
        /// </summary>
        public int Count
        {
            // The count is recomputed on every read by summing the inner providers, e.g. 3 + 0 + 5
            // gives 8.
            get { return _innerProviders.Values.Sum(p => p.Count); }
        }

        /// <summary>
        /// Gets a collection of the items managed by the provider.
        /// </summary>
        public IEnumerable<TItem> Items
        {
            // Items are enumerated lazily, grouped by inner provider, in the dictionary's
            // enumeration order.
            get { return _innerProviders.Values.SelectMany(p => p.Items); }
        }
        
        public IEnumerable<TItem> SortedItems
        {
            // The whole set is ordered by Id across all providers, so keys from different
            // providers interleave.
            get { return _innerProviders.Values.SelectMany(p => p.Items).OrderBy(i => i.Id); }
        }

        /// <summary>
        /// Retrieves the item matching the given key.
        /// </summary>
        /// <param name="key">The key to use when looking for a match.</param>
        /// <returns>The item matching a given key, or NULL if no match was found.</returns>
        public TItem GetItem(TKey key)
        {
            TSubKey subKey = _extractSubKey(key);
            IItemProvider<TKey, TItem> provider;
            // An unknown sub-key returns default instead of throwing, unlike GetOrCreateItem and
            // Delete.
            return _innerProviders.TryGetValue(subKey, out provider) ? provider.GetItem(key) : default(TItem);
        }

        /// <summary>
        /// Retrieves the item matching the given key, or creates the item if it does not exist.
        /// </summary>
        /// <param name="key">The key to use when looking for a match.</param>
        /// <param name="created">Whether or not the item was created (TRUE) or retrieved (FALSE).</param>
        /// <returns>The item that be retrieved or created using the given kye.</returns>
        public TItem GetOrCreateItem(TKey key, out bool created)
        {
            TSubKey subKey = _extractSubKey(key);
            if (_innerProviders.TryGetValue(subKey, out IItemProvider<TKey, TItem> provider))
            {
                return provider.GetOrCreateItem(key, out created);
            }

            // An item can only be created under a sub-key whose provider was added beforehand.
            throw new ArgumentOutOfRangeException("key");
        }

        /// <summary>
        /// Attempts to delete an item matching the given key.
        /// </summary>
        /// <param name="key">The key to use when looking for a match.</param>
        /// <returns>TRUE if the item is found and deleted; FALSE if no match is found.</returns>
        public bool Delete(TKey key)
        {
            TSubKey subKey = _extractSubKey(key);
            if (_innerProviders.TryGetValue(subKey, out IItemProvider<TKey, TItem> provider))
            {
                return provider.Delete(key);
            }

            // An unknown sub-key throws rather than returning false as the summary describes.
            throw new ArgumentOutOfRangeException("key");
        }

        /// <summary>
        /// Informs the consumer whether the provider is ready-only.
        /// </summary>
        /// <summary>
        /// The key is changed by the provider of the old key's sub-key, as for Delete; a new key
        /// with another sub-key would move the item between providers, which is refused (false).
        /// </summary>
        public bool ChangeKey(TKey oldKey, TKey newKey)
        {
            TSubKey subKey = _extractSubKey(oldKey);
            if (!_innerProviders.TryGetValue(subKey, out IItemProvider<TKey, TItem> provider))
                throw new ArgumentOutOfRangeException("oldKey");

            if (!EqualityComparer<TSubKey>.Default.Equals(subKey, _extractSubKey(newKey)))
                return false;

            return provider.ChangeKey(oldKey, newKey);
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Retrieves the inner provider matching the given sub-key.
        /// </summary>
        /// <param name="subKey">The key to use when searching for the inner provider.</param>
        /// <returns>An inner provider matching the given sub key.</returns>
        public IItemProvider<TKey, TItem> GetInnerProvider(TSubKey subKey)
        {
            // The indexer throws KeyNotFoundException for a sub-key that was never added.
            return _innerProviders[subKey];
        }

        /// <summary>
        /// Adds an inner provider for the given key.
        /// </summary>
        /// <param name="subKey">The sub-key by which the inner provider is identified.</param>
        /// <param name="provider">The inner provider to add.</param>
        public void AddProvider(TSubKey subKey, IItemProvider<TKey, TItem> provider)
        {
            // Providers can only be added; nothing here removes or replaces one.
            _innerProviders.Add(subKey, provider);
        }
    }
}
