/*
 * Presents the child containers of one item type as stored-item descriptors keyed by bare item id,
 * building each descriptor from its container's loaded metadata. Outgoing keys are the
 * ContainerKey's ItemId, and incoming ids are paired back with the fixed item type. Queries go
 * through the context's query provider when one exists; otherwise they fall back to LINQ over the
 * enumerated items.
 */
using System.Linq;
using System.Reactive.Subjects;
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Structure.Generic.StoredItem.Storage
{
  public class ContainerDescriptorAdapter : ItemProviderAdapter<ContainerKey, Variant, IContainer, IStoredItemDescriptor>,IQueryableItemProvider<Variant, IStoredItemDescriptor>
  {
    private readonly Variant _itemType;
    private readonly IQueryProvider _provider;

    public ContainerDescriptorAdapter(Variant itemType, IItemProvider<ContainerKey, IContainer> inner, IContainerContext containerContext) : base(inner)
    {
      _itemType = itemType;
      // The adapter passes itself in, so the query provider it gets back works over this same
      // descriptor view.
      _provider = containerContext.GetQueryProvider<Variant, IStoredItemDescriptor>(this);
    }

    protected override IStoredItemDescriptor WrapItem(IContainer innerItem)
    {
      // Metadata is loaded each time an item is wrapped, so enumerating the descriptors reads
      // every container's metadata.
      var metaires = innerItem.LoadMetadata();
      return new StoredItemDescriptor(innerItem.Id.ItemId, new ItemProviderMetadata(metaires) );
    }

    protected override Variant WrapKey(ContainerKey innerKey)
    {
      return innerKey.ItemId;
    }

    protected override ContainerKey UnWrapKey(Variant outerKey)
    {
      return ContainerKey.Create(_itemType, outerKey );
    }

    public IQueryable<IStoredItemDescriptor> QueryableItems
    {
      get
      {
        if (_provider == null) 
          return Items.AsQueryable();
        return new Core.Query.Query<IStoredItemDescriptor>((Core.Query.QueryProvider)_provider);
      }
    }
  }
}
