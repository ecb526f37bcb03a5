/*
 * Keeps an array of model collections in step with an asynchronous repository until the returned
 * handle is disposed. Load builds an ItemSynchronizationContext that subscribes to the
 * repository's descriptor stream and to its added, modified and deleted id streams, and handles
 * each notification on the dispatcher of the thread that calls Load. A caller-supplied index
 * function picks which collection in the array each descriptor goes into, and the model generator
 * may return null to leave a descriptor out. Optional callbacks report each model that is added,
 * removed or replaced.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Windows.Threading;
using Sollavo.Core;
using Sollavo.IntelliForms.BaseModels;
using Sollavo.IntelliForms.BaseModels.Interfaces;

namespace Sollavo.IntelliForms.Infrastructure
{
  [Export(typeof(IRepositoryLoader))]
  public class RepositoryLoader : IRepositoryLoader
  {
    public IDisposable Load<TId, TDescriptor, TData, TModel>(ICollection<TModel>[] items, IAsyncRepository<TId, TDescriptor, TData> repository,
      Func<TDescriptor, TModel?> modelGenerator, Func<TDescriptor, int> itemsIndexFunc, Action<TModel>? itemAdded = null,
      Action<TModel>? itemFirstAdded = null, Action<TModel>? itemUpdated = null, Action<TModel>? itemDeleted = null)
      where TId : IComparable<TId>, IEquatable<TId>
      where TDescriptor : IIdentifiable<TId>
      where TData : IIdentifiable<TId>
      where TModel : IIdentifiable<TId>
    {
      return new ItemSynchronizationContext<TId, TDescriptor, TData, TModel>(items, repository, modelGenerator, itemsIndexFunc, itemAdded, itemFirstAdded,
        itemUpdated, itemDeleted);
    }

    /// <summary>
    /// Owns every subscription and the cancellation source; disposing it is the only way to stop
    /// updates.
    /// </summary>
    private class ItemSynchronizationContext<TId, TDescriptor, TData, TModel> : IDisposable where TId : IComparable<TId>, IEquatable<TId>
      where TDescriptor : IIdentifiable<TId>
      where TData : IIdentifiable<TId>
      where TModel : IIdentifiable<TId>
    {
      private readonly ICollection<TModel>[] _items;
      private readonly IAsyncRepository<TId, TDescriptor, TData> _repository;
      private readonly Func<TDescriptor, TModel?> _modelGenerator;
      private readonly Func<TDescriptor, int> _itemsIndexFunc;
      private readonly Action<TModel>? _itemAdded;
      private readonly Action<TModel>? _itemFirstAdded;
      private readonly Action<TModel>? _itemUpdated;
      private readonly Action<TModel>? _itemDeleted;
      private readonly IDisposable _toDispose;

      public ItemSynchronizationContext(ICollection<TModel>[] items, IAsyncRepository<TId, TDescriptor, TData> repository,
        Func<TDescriptor, TModel?> modelGenerator, Func<TDescriptor, int> itemsIndexFunc, Action<TModel>? itemAdded = null,
        Action<TModel>? itemFirstAdded =null, Action<TModel>? itemUpdated = null, Action<TModel>? itemDeleted = null)
      {
        _items = items;
        _repository = repository;
        _modelGenerator = modelGenerator;
        _itemsIndexFunc = itemsIndexFunc;
        _itemFirstAdded = itemFirstAdded;
        _itemUpdated = itemUpdated;
        _itemAdded = itemAdded;
        _itemDeleted = itemDeleted;

        // Cancelled on dispose, so lookups still awaiting the repository drop their result instead
        // of writing into the cleared collections.
        var cts = new CancellationTokenSource();


        var toDispose = new CompositeDisposable();
        toDispose.Add(Disposable.Create(cts.Cancel));
        toDispose.Add(cts);
        // Rx 7 keeps ObserveOnDispatcher out of its reference API; posting to this thread's
        // dispatcher does the same.
        var dispatcher = new DispatcherSynchronizationContext(Dispatcher.CurrentDispatcher);
        // Descriptors from this stream go straight in, with no repository lookup.
        toDispose.Add(_repository.DescriptorsAsync.ObserveOn(dispatcher).Subscribe(descriptor => AddOrUpdateItem(descriptor)));
        // Added and modified ids both go through the lookup path, so both raise itemUpdated rather
        // than itemFirstAdded.
        toDispose.Add(_repository.ItemAdded.ObserveOn(dispatcher).Subscribe(id => AddOrUpdateItem(id, cts.Token)));
        toDispose.Add(_repository.ItemModified.ObserveOn(dispatcher).Subscribe(id => AddOrUpdateItem(id, cts.Token)));
        toDispose.Add(_repository.ItemDeleted.ObserveOn(dispatcher).Subscribe(RemoveItem));
        // On dispose, every model still held is reported through itemDeleted before its collection
        // is emptied.
        toDispose.Add(Disposable.Create(() =>
        {
          foreach (var collection in _items)
          {
            collection.ForEach(model => Raise(itemDeleted, model));
            collection.Clear();
          }
        }));

        _toDispose = toDispose;
      }


      /// <summary>
      /// Only the collection chosen by the index function is searched for an existing model, so a
      /// copy held in another collection stays there. A descriptor with index 2 needs _items[2] to
      /// exist, or the lookup throws. A replaced model raises itemDeleted, and then the new one
      /// raises itemAdded and itemFirstAdded.
      /// </summary>
      private void AddOrUpdateItem(TDescriptor descriptor)
      {
        var index = _itemsIndexFunc(descriptor);
        var items = _items[index];
        var existing = items.FirstOrDefault(i => Equals(i.Id, descriptor.Id));
        if (items.Remove(existing)) Raise(_itemDeleted, existing);
        var model = _modelGenerator(descriptor);
        // A null model drops the descriptor, and any model it replaced stays removed.
        if (model == null) return;
        items.Add(model);
        Raise(_itemAdded, model);
        Raise(_itemFirstAdded, model);
      }


      /// <summary>
      /// Runs as async void, so no failure reaches the caller; a failed lookup just skips the
      /// update.
      /// </summary>
      private async void AddOrUpdateItem(TId id, CancellationToken token)
      {
        TDescriptor descriptor;
        try
        {
          descriptor = await _repository.GetDescriptorByIdAsync(id);
        }
        catch
        {
          return;
        }
        // Checked after the await, because dispose may have run while the lookup was pending.
        if (token.IsCancellationRequested) return;

        var index = _itemsIndexFunc(descriptor);
        var items = _items[index];
        // Every collection is searched, so a model whose index changed is removed from its old
        // collection.
        RemoveItem(id);
        var model = _modelGenerator(descriptor);
        // As above, a null model leaves the id removed from every collection.
        if (model == null) return;

        items.Add(model);
        Raise(_itemAdded, model);
        Raise(_itemUpdated, model);
      }

      private void RemoveItem(TId id)
      {
        // Every match in every collection is removed and reported, duplicates included; ToList
        // takes a snapshot first, so removing items does not change the sequence being enumerated.
        foreach (var items in _items)
        {
          items.Where(i => i.Id.Equals(id)).ToList().ForEach(c =>
          {
            items.Remove(c);
            Raise(_itemDeleted, c);
          });
        }
      }


      /// <summary>
      /// The callbacks are optional, and a null one is skipped.
      /// </summary>
      private static void Raise(Action<TModel>? action, TModel item)
      {
        action?.Invoke(item);
      }

      public void Dispose()
      {
        _toDispose.Dispose();
      }
    }

  }
}
