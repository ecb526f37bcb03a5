/*
 * Declares an asynchronous repository over items of TItem keyed by TKey, where keys must be
 * comparable and equatable. Every operation returns void. Each group of overloads is declared next
 * to a completion event whose handler type carries the outcome: a single item for finds, a
 * sequence for FindAll, and no data for save and delete.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Core.Data
{
    public interface IAsyncRepository<TItem, in TKey>
        where TItem : class
        where TKey : IComparable<TKey>, IEquatable<TKey>
    {
        void FindAsync(TKey id);
        /// <summary>
        /// The query receives the repository's IQueryable source and returns the filtered sequence
        /// of items.
        /// </summary>
        void FindAsync(Func<IQueryable<TItem>, IEnumerable<TItem>> query);
        event RepositoryActionCompletedEventHandler<TItem> FindCompleted;

        void FindAll();
        void FindAll(Func<IQueryable<TItem>, IEnumerable<TItem>> query);
        event RepositoryActionCompletedEventHandler<IEnumerable<TItem>> FindAllCompleted;

        void Save(IEnumerable<TItem> items);
        /// <summary>
        /// The extractor maps each item to its key.
        /// </summary>
        void Save(IEnumerable<TItem> items, Func<TItem, TKey> keyExtractor);
        event RepositoryActionCompletedEventHandler SaveCompleted;

        void Delete(TItem item);
        void Delete(TItem item, Func<TItem, TKey> keyExtractor);
        void Delete(TKey id);
        void Delete(TKey id, Func<TItem, TKey> keyExtractor);
        event RepositoryActionCompletedEventHandler DeleteCompleted;
    }
}
