/*
 * Synchronous counterpart of the asynchronous repository, returning found items directly. It adds
 * a single-item Save. TKey is only taken as input, which allows it to be marked contravariant.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Core.Data
{
    public interface IRepository<TItem, in TKey>
        where TItem : class
        where TKey : IComparable<TKey>, IEquatable<TKey>
    {
        TItem Find(TKey id);
        TItem Find(Func<IQueryable<TItem>, IEnumerable<TItem>> query);

        IEnumerable<TItem> FindAll();
        IEnumerable<TItem> FindAll(Func<IQueryable<TItem>, IEnumerable<TItem>> query);

        void Save(TItem item);
        void Save(IEnumerable<TItem> items);
        /// <summary>
        /// The key extractor maps each item to its TKey.
        /// </summary>
        void Save(IEnumerable<TItem> items, Func<TItem, TKey> keyExtractor);

        void Delete(TItem item);
        void Delete(TItem item, Func<TItem, TKey> keyExtractor);
        void Delete(TKey id);
        void Delete(TKey id, Func<TItem, TKey> keyExtractor);
    }
}
