/*
 * Declares asynchronous access to items keyed by comparable, equatable ids. It offers the count
 * and ids, a stream of items, fetch, create and get-or-create, key change and delete, plus a
 * read-only flag.
 */
namespace Sollavo.IntelliForms.BaseModels.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Sollavo.Core;

    public interface IAsyncItemProvider<TKey, TItem>
        where TKey : IComparable<TKey>, IEquatable<TKey>
        where TItem : IIdentifiable<TKey>
    {
        int Count { get; }
        IEnumerable<TKey> Ids { get; }
        IObservable<TItem> Items { get; }
        Task<TItem> GetItemAsync(TKey key);
        Task<Tuple<bool, TItem>> GetOrCreateItemAsync(TKey key);
        Task CreateItemAsync(TKey key);
        Task ChangeKeyAsync(TKey oldKey, TKey newKey);
        Task DeleteAsync(TKey key);
        bool IsReadOnly { get; }
    }
}
