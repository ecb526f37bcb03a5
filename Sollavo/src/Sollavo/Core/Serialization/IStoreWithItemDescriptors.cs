/*
 * Extends a keyed store with descriptors that are read by id, updated and queried through
 * IQueryable. Keys must be both comparable and equatable.
 */
using Sollavo.Core.Identity;
using System;
using System.Linq;

namespace Sollavo.Core.Serialization
{
    public interface IStoreWithItemDescriptors<in TKey, TItem, TDescriptor> : IStore<TItem, TKey>
        where TKey : IComparable<TKey>, IEquatable<TKey>
        where TDescriptor : IDescriptor<TKey>
    {
        void UpdateDescriptor(TDescriptor descriptor);
        TDescriptor GetDescriptor(TKey id);
        IQueryable<TDescriptor> Descriptors { get; }
    }
}
