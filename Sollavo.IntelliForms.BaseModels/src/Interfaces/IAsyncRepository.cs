/*
 * Declares a disposable repository whose descriptors and item data share one id type. Descriptors
 * can be queried, streamed, looked up singly or in bulk, and updated. Item data goes through an
 * IAsyncItemProvider, and observables report the ids of added, deleted and modified items, plus
 * disconnection messages as strings.
 */
namespace Sollavo.IntelliForms.BaseModels.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Sollavo.Core;

    public interface IAsyncRepository<TId, TDescriptor, TData> : IDisposable
        where TId : IComparable<TId>, IEquatable<TId>
        where TDescriptor : IIdentifiable<TId>
        where TData : IIdentifiable<TId>
    {
        IQueryable<TDescriptor> Descriptors { get; }
        IObservable<TDescriptor> DescriptorsAsync { get; }
        IAsyncItemProvider<TId, TData> Items { get; }
        Task UpdateDescriptorAsync(TDescriptor descriptor);
        IObservable<TId> ItemAdded { get; }
        IObservable<TId> ItemDeleted { get; }
        IObservable<TId> ItemModified { get; }
        IObservable<string> Disconnected { get; }
        Task<TDescriptor> GetDescriptorByIdAsync(TId id);
        IEnumerable<TDescriptor> GetDescriptorsById(IEnumerable<TId> ids);
    }
}
