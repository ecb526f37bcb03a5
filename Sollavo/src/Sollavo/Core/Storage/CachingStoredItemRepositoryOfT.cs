/*
 * Wraps another stored-item repository and keeps loaded items in memory, keyed by the string form
 * of their ids. Cache starts a producer task that wraps each inner item and adds it to a blocking
 * queue, while the returned task consumes that queue, loads each item and records it in the
 * dictionary. Subscriptions to the inner change streams feed the same queue: added items are
 * queued, and modified cached items are reset and requeued. Deleted items are removed from the
 * dictionary and marked. Items exposes the dictionary through an adapter that maps Variant keys to
 * strings and forwards creation, rekeying and deletion to the inner repository.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Gibraltar.Agent;
using Sollavo.Core.Collections;
using Sollavo.Core.Values;

namespace Sollavo.Core.Storage
{
    public class CachingStoredItemRepository<T> : IStoredItemRepository<T> where T : Metadata.IMetadataItemProvider
    {
        private IDisposable _addedSubscribe;
        private IDisposable _deletedSubscribe;
        private IDisposable _modifiedSubscribe;
        private IItemProvider<Variant, IStoredItem<T>> _items;
        private readonly IStoredItemRepository<T> _inner;
        private readonly IItemProviderChanges<Variant, IStoredItem<T>> _changes;
        private ConcurrentDictionary<string, CachingStoredItem> _cachedItems = new ConcurrentDictionary<string, CachingStoredItem>();
        private BlockingCollection<CachingStoredItem> _queue = new BlockingCollection<CachingStoredItem>();

        public CachingStoredItemRepository(IStoredItemRepository<T> inner)
        {
            if (inner == null)
            {
                throw new ArgumentNullException(nameof(inner), "inner is null.");
            }

            _inner = inner;
            // When the inner provider does not publish changes itself, it is wrapped so the three
            // subscriptions below have streams to observe.
            _changes = (inner.Items as IItemProviderChanges<Variant, IStoredItem<T>>)  ?? new ItemProviderObservable<Variant, IStoredItem<T>>(inner.Items);
            // Handles are kept for Dispose. Events can arrive before Cache runs; their queued
            // items wait until the consumer loop starts.
            _modifiedSubscribe = _changes.ItemsModified.Subscribe(OnInnerItemModified);
            _addedSubscribe = _changes.ItemsAdded.Subscribe(OnInnerItemAdded);
            _deletedSubscribe = _changes.ItemsDeleted.Subscribe(OnInnerItemDeleted);
        }

        public Task Cache(CancellationToken token = default, IProgress<T> progress = null)
        {
            // The outer task is the consumer. GetConsumingEnumerable blocks until CompleteAdding
            // is called in Dispose or the token is cancelled, so this task keeps running after the
            // initial enumeration ends.
            return Task.Factory.StartNew(() =>
            {
                // The producer is not awaited and runs alongside the consumer loop. Its
                // continuation fires only when it faults, because completion and cancellation are
                // both excluded, and it logs the fault.
                Task.Factory.StartNew(() =>
                {
                    foreach (var item in _inner.Items.Items.Select(item => new CachingStoredItem(item)))
                    {
                        if (token.IsCancellationRequested)
                        {
                            return;
                        }

                        _queue.Add(item);
                    }
                }, token).ContinueWith(LogWarning, TaskContinuationOptions.NotOnRanToCompletion | TaskContinuationOptions.NotOnCanceled | TaskContinuationOptions.ExecuteSynchronously);

                foreach (var cachingStoredItem in _queue.GetConsumingEnumerable(token))
                {
                    // Skips an item marked deleted while it waited in the queue, such as a
                    // modified item that was deleted before it was reloaded.
                    if (cachingStoredItem.IsDeleted)
                    {
                        continue;
                    }

                    try
                    {
                        // Load memoizes, so an item reset by a modification reads fresh data here.
                        // The item enters the dictionary only after a successful load, and an
                        // entry with the same string id is replaced.
                        var stored = cachingStoredItem.Load();
                        _cachedItems[((IIdentifiable<string>)cachingStoredItem).Id] = cachingStoredItem;
                        if (progress != null)
                        {
                            progress.Report(stored);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed load is logged and the item stays out of the cache, but the
                        // loop carries on with the next queued item.
                        Log.Warning(ex, nameof(CachingStoredItem), "Unable to load item for caching", "Caching item ({0}) with ID {1} failed.", typeof(T).Name, cachingStoredItem.Id);
                        continue;
                    }
                }
            }, token);
        }

        /// <summary>
        /// Runs only for faulted producers, so task.Exception is the AggregateException of that
        /// fault.
        /// </summary>
        private void LogWarning(Task task)
        {
            Log.Warning(task.Exception, nameof(CachingStoredItem), "Unable to access item for caching", "");
        }

        /// <summary>
        /// Descriptors are projected in memory and then wrapped with AsQueryable, so queries run as
        /// LINQ to Objects over the enumerated items.
        /// </summary>
        public IQueryable<IStoredItemDescriptor> Descriptors => Items.Items.Select(item => item.GetDescriptor()).AsQueryable();
        public IStoredItemDescriptor GetDescriptorById(Variant id)
        {
            var item = Items.GetItem(id);
            // A missing item yields a null descriptor rather than an exception.
            return item?.GetDescriptor();
        }

        public IItemProvider<Variant, IStoredItem<T>> Items
        {
            get
            {
                if (_items == null)
                {
                    // Built on first access. The dictionary is the backing store, and the three
                    // callbacks route creation, key changes and deletion to the inner repository.
                    _items = new VariantAsStringItemProviderAdapter(ItemProvider.Create<string, CachingStoredItem>(CreateItem, ChangeKey, DeleteItem, _cachedItems));
                }
                return _items;
            }
        }

        public void UpdateDescriptor(IStoredItemDescriptor descriptor)
        {
            // The inner store is updated first. The cached copy is then reset so its next
            // GetDescriptor or Load re-reads the new values.
            _inner.UpdateDescriptor(descriptor);

            if (_cachedItems.TryGetValue(descriptor.Id.AsString, out var cachedItem))
            {
                cachedItem.Reset();
            }
        }

        public IObservable<Variant> ItemsAdded => _inner.ItemsAdded;
        public IObservable<Variant> ItemsDeleted => _inner.ItemsDeleted;

        /// <summary>
        /// Completing the queue lets the consumer loop drain and finish. Subscriptions are ended
        /// before the inner repository is disposed.
        /// </summary>
        public void Dispose()
        {
            _queue.CompleteAdding();
            _items = null;
            _cachedItems = null;
            _addedSubscribe.Dispose();
            _deletedSubscribe.Dispose();
            _modifiedSubscribe.Dispose();
            _inner.Dispose();
        }

        private void ChangeKey(CachingStoredItem item, string newId)
        {
            _inner.Items.ChangeKey(item.Id, newId);
        }

        private void DeleteItem(CachingStoredItem item)
        {
            // The wrapper is marked only when the inner delete reports success. Afterwards its
            // Inner property throws and the consumer loop skips it.
            if (_inner.Items.Delete(item.Id))
            {
                item.MarkDeleted();
            }
        }

        private CachingStoredItem CreateItem(string id)
        {
            // The string id is converted back to a Variant. The new wrapper holds no data until
            // its first Load.
            return new CachingStoredItem(_inner.Items.GetItem((Variant)id, true));
        }

        private void OnInnerItemAdded(IStoredItem<T> item)
        {
            // Each added item is queued so that the consumer loop loads it into the cache.
            _queue.Add(new CachingStoredItem(item));
        }

        private void OnInnerItemDeleted(Variant id)
        {
            // Removing the item and marking it means any copy still queued is skipped, and later
            // use of its Inner throws.
            if (_cachedItems.TryRemove(id.AsString, out var cachedItem))
            {
                cachedItem.MarkDeleted();
            }
        }

        private void OnInnerItemModified(IStoredItem<T> item)
        {
            // Only items already cached are refreshed. Modifications to uncached items are
            // ignored.
            if (_cachedItems.TryGetValue(item.Id.AsString, out var cachedItem))
            {
                cachedItem.Reset();
                _queue.Add(cachedItem);
            }
        }

        /// <summary>
        /// Presents the string-keyed cache as Variant-keyed. Outgoing keys convert implicitly from
        /// string, and incoming keys go through AsString.
        /// </summary>
        private class VariantAsStringItemProviderAdapter : ItemProviderAdapter<string, Variant, CachingStoredItem, IStoredItem<T>>
        {
            public VariantAsStringItemProviderAdapter(IItemProvider<string, CachingStoredItem> inner) : base(inner)
            {
            }

            protected override IStoredItem<T> WrapItem(CachingStoredItem innerItem)
            {
                return innerItem;
            }

            protected override Variant WrapKey(string innerKey)
            {
                return innerKey;
            }

            protected override string UnWrapKey(Variant outerKey)
            {
                return outerKey.AsString;
            }
        }

        /// <summary>
        /// Memoizes the descriptor and loaded value of one inner stored item. The id is captured at
        /// construction, so it stays readable after MarkDeleted drops the inner reference.
        /// </summary>
        private class CachingStoredItem : IStoredItem<T>, IIdentifiable<string>
        {
            private IStoredItemDescriptor _descriptor;
            private readonly Variant _id;
            private T _item;
            private IStoredItem<T> _inner;
            public CachingStoredItem(IStoredItem<T> inner)
            {
                if (inner == null)
                {
                    throw new ArgumentNullException(nameof(inner), "inner is null.");
                }
                _inner = inner;
                _id = inner.Id;
            }

            public bool Delete()
            {
                var result = Inner.Delete();
                if (result)
                {
                    // Memoized values are cleared only when the inner delete succeeds.
                    Reset();
                }
                return result;
            }

            public IStoredItemDescriptor GetDescriptor()
            {
                if (_descriptor == null)
                {
                    // Cached until Reset; a null descriptor from the inner item is fetched again
                    // on the next call.
                    _descriptor = Inner.GetDescriptor();
                }
                return _descriptor;
            }

            public T Load()
            {
                if (_item == null)
                {
                    // Cached until Reset; a null result is fetched again on the next call.
                    _item = Inner.Load();
                }
                return _item;
            }

            public void Save(T data)
            {
                // Clearing first means that even if Save throws, the next Load reads from the
                // inner item.
                Reset();
                Inner.Save(data);
                // We can't Load the item here because a similar item may be stored somewhere else
                // with the same id, and before the cache of this one has refreshed. 
                // i.e., the data stored in this item may be old and stale.
            }

            public Variant Id  => _id;

            internal void Reset()
            {
                // Both memoized values are dropped, so the next GetDescriptor or Load goes back to
                // the inner item.
                _descriptor = null;
                _item = default;
            }

            /// <summary>
            /// This string form is the key used in the cache dictionary.
            /// </summary>
            string IIdentifiable<string>.Id => Id.AsString;

            public void MarkDeleted()
            {
                // Dropping the reference makes IsDeleted true and makes every later Inner access
                // throw InvalidOperationException.
                _inner = null;
            }

            public IStoredItem<T> Inner
            {
                get
                {
                    if (_inner == null)
                    {
                        throw new InvalidOperationException("The item ({0}) with Id '{1}' has been marked for deletion.".FormatWith(typeof(T).Name, Id));
                    }
                    return _inner;
                }
            }

            public bool IsDeleted => _inner == null;
        }
    }
}
