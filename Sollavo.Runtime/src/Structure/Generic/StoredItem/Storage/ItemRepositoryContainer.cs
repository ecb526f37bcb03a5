/*
 * Exposes the children of one item type under a parent container as a repository of stored items
 * and their descriptors, and re-publishes the container's add and delete notifications as bare
 * item ids. Descriptors and Items build a fresh adapter over ChildrenOfType on every access, so
 * nothing is cached between calls. UpdateDescriptor writes metadata straight to the matching child
 * container.
 */
using System;
using System.Linq;
using System.Reactive.Subjects;
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values.Services;
using Sollavo.Core.Collections;

namespace Sollavo.Runtime.Structure.Generic.StoredItem.Storage
{
  public class ItemRepositoryContainer<T> : IStoredItemRepository<T>, IContainerObservableChanges<Variant> where T : IMetadataItemProvider
  {
    private readonly IContainer _container;
    private readonly Variant _itemType;
    private readonly IContainerObservableChanges<ContainerKey> _containerObservable;
    private readonly IArrayCreator _arrayCreator;
    private readonly Subject<Variant> _itemsAdded = new Subject<Variant>();
    private readonly Subject<Variant> _itemsDeleted = new Subject<Variant>();

    
    public ItemRepositoryContainer(Variant itemType, IContainer container, IContainerObservableChanges<ContainerKey> containerObservable,IArrayCreator arrayCreator)
    {
      _itemType = itemType;
      _arrayCreator = arrayCreator;
      _container = container;
      _containerObservable = containerObservable;
      if (_containerObservable != null)
      {
        // Only the ItemId of each ContainerKey is forwarded and the item type is dropped, so
        // subscribers receive the same Variant ids that Items and Descriptors use.
        _containerObservable.ItemsAdded.Subscribe(id => _itemsAdded.OnNext(id.ItemId));
        _containerObservable.ItemsDeleted.Subscribe(id => _itemsDeleted.OnNext(id.ItemId));
      }
    }
    
    public IQueryable<IStoredItemDescriptor> Descriptors
    {
      get
      {
        var provider = new ContainerDescriptorAdapter(_itemType, _container.ChildrenOfType(_itemType), _container.ContainerContext);
        
        return provider.QueryableItems;
      }
    }
    
    public IItemProvider<Variant, IStoredItem<T>> Items
    {
      get
      {
        return new StoredItemProviderAdapter<T>(_container.ChildrenOfType(_itemType), _itemType, _arrayCreator);
      }
    }

    public void UpdateDescriptor(IStoredItemDescriptor descriptor)
    {
      // Preparation runs before the save below, so the container receives the prepared metadata.
      MetadataSynchronizer.PrepareForSave(descriptor.Metadata);
      bool created;
      // The created flag is ignored: a new container and an existing one are treated the same, and
      // either way its metadata is overwritten.
      var container = _container.ChildrenOfType(_itemType).GetOrCreateItem(ContainerKey.Create(_itemType, descriptor.Id), out created);
      container.SaveMetadata(descriptor.Metadata.AsItemProvider());
    }

    public IStoredItemDescriptor GetDescriptorById(Variant id)
    {
      // This is a linear search over the descriptor query, and it returns null when no descriptor
      // has the given id.
      return Descriptors.FirstOrDefault(d => d.Id.Equals(id));
    }
    
    public void Dispose()
    {
      // Subscribers get OnCompleted before the upstream observable is disposed. That observable
      // was passed into the constructor, yet this class disposes it.
      _itemsAdded.OnCompleted();
      _itemsDeleted.OnCompleted();
      if(_containerObservable != null) _containerObservable.Dispose();
    }

    public IObservable<Variant> ItemsAdded { get { return _itemsAdded; } }
    public IObservable<Variant> ItemsDeleted { get { return _itemsDeleted; } }
  }
}
