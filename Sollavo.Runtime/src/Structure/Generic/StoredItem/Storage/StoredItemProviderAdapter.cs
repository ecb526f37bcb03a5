/*
 * Adapts a provider of item containers into a provider of stored items keyed by item id. Each
 * container is wrapped in a StoredItemContainerAdapter, and keys are mapped between ContainerKey
 * and the bare ItemId. Change notifications come from the inner provider if it already reports
 * changes, and otherwise from an ItemProviderObservable wrapped around it. Each stream is
 * projected through the same wrap functions used for items and keys.
 */
using System;
using System.Reactive.Linq;
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values.Services;

namespace Sollavo.Runtime.Structure.Generic.StoredItem.Storage
{
  public class StoredItemProviderAdapter<T> : ItemProviderAdapter<ContainerKey, Variant, IContainer, IStoredItem<T>>, IItemProviderChanges<Variant, IStoredItem<T>> where T : IMetadataItemProvider
  {
    private IItemProviderChanges<ContainerKey, IContainer> _changes;
    private readonly Variant _itemType;
    private readonly IArrayCreator _arrayCreator;

    public StoredItemProviderAdapter(IItemProvider<ContainerKey, IContainer> inner, Variant itemType, IArrayCreator arrayCreator) : base(inner)
    {
      _itemType = itemType;
      _arrayCreator = arrayCreator;
      // The fallback wrapper lets the change streams below work even when the inner provider has
      // no change support of its own.
      _changes = inner as IItemProviderChanges<ContainerKey, IContainer> ?? new ItemProviderObservable<ContainerKey, IContainer>(inner);
    }
    protected override IStoredItem<T> WrapItem(IContainer innerItem)
    {
      return new StoredItemContainerAdapter<T>(innerItem, _itemType, _arrayCreator);
    }
    
    protected override Variant WrapKey(ContainerKey innerKey)
    {
      return innerKey.ItemId;
    }

    protected override ContainerKey UnWrapKey(Variant outerKey)
    {
      // Keys are unwrapped with the container item type, matching the item-type key the
      // descriptor adapter uses.
      return ContainerKey.Create(_itemType, outerKey);
    }

    public bool Enabled
    {
      get
      {
        // Enabled checks the inner provider directly rather than _changes. When the inner provider
        // lacks change support, Enabled reads false and setting it does nothing, even though the
        // fallback wrapper still supplies the streams.
        var changes = _inner as IItemProviderChanges<ContainerKey, IContainer>;
        return changes != null && changes.Enabled;
      }
      set
      {
        var changes = _inner as IItemProviderChanges<ContainerKey, IContainer>;
        if(changes != null) changes.Enabled = value;
      }
    }

    /// <summary>
    /// Every notification produces a new StoredItemContainerAdapter, so two events for the same
    /// container yield separate wrapper objects.
    /// </summary>
    public IObservable<IStoredItem<T>> ItemsAdded { get { return _changes.ItemsAdded.Select(WrapItem); } }
    public IObservable<Variant> ItemsDeleted { get { return _changes.ItemsDeleted.Select(WrapKey); } }
    public IObservable<IStoredItem<T>> ItemsModified { get { return _changes.ItemsModified.Select(WrapItem); } }
    /// <summary>
    /// Both the old and new ContainerKey are reduced to their ItemId, so a key change reports only
    /// the id before and after.
    /// </summary>
    public IObservable<Tuple<Variant, Variant>> KeyChanges { get { return _changes.KeyChanges.Select(i => Tuple.Create(WrapKey(i.Item1), WrapKey(i.Item2))); } }
  }
}
