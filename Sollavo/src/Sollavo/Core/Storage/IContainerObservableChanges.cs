/*
 * Observable streams of added and deleted keys; the interface is IDisposable, so whoever holds it
 * can dispose it.
 */
using System;

namespace Sollavo.Core.Storage
{
    public interface IContainerObservableChanges<out TKey> : IDisposable
        where TKey : IComparable<TKey>, IEquatable<TKey>
    {
        IObservable<TKey> ItemsAdded { get; }
        IObservable<TKey> ItemsDeleted { get; }
    }
}
