/*
 * Wraps one item container as a stored item. The item data is kept as a packed binary blob in a
 * child item keyed ("ItemData", "Default"), the metadata in the container's own metadata, and the
 * attachments in an "Attachments" child collection. Load deserializes the blob, saves again if
 * metadata synchronization reports a change, and then wraps the attachments in an in-memory
 * decorator. Save writes metadata, then the blob, then the attachments. Both close the container
 * at the end.
 */
using System.IO;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values.Services;
using Sollavo.Runtime.Structure.Forms.Data.Serialization;
using Sollavo.Runtime.Structure.Forms.StoredFormset;
using Sollavo.Runtime.Structure.Forms.StoredFormset.Storage;
using Sollavo.Runtime.Structure.Generic.Data.Serialization;
using System.Linq;

namespace Sollavo.Runtime.Structure.Generic.StoredItem.Storage
{
  public class StoredItemContainerAdapter<T> : IStoredItem<T> where T  : IMetadataItemProvider 
  {
    private readonly IContainer _container;
    private readonly Variant _itemType;
    private readonly IArrayCreator _arrayCreator;

    public StoredItemContainerAdapter(IContainer container, Variant itemType, IArrayCreator arrayCreator)
    {
      _container = container;
      _arrayCreator = arrayCreator;
      _itemType = itemType;
    }

    public Variant Id
    {
      get
      {
        return _container.Id.ItemId;
      }
    }

    public IAttachmentProvider Attachments
    {
      get
      {
        return new AttachmentProviderAdapter(_container.ChildrenOfType("Attachments"), _container.ContainerContext.Configuration);
      }
    }

    public IStoredItemDescriptor GetDescriptor()
    {
      var meta = this._container.LoadMetadata();
      return new StoredItemDescriptor(Id, new ItemProviderMetadata(meta));
    }
    public T Load()
    {
      bool created;
      // Loading an item with no blob creates the empty data item as a side effect. In that case
      // created is true and data stays default(T); LoadAttachments then returns early, because the
      // as-cast of a null value yields null.
      var itemData = _container.Items.GetOrCreateItem(ContainerKey.Create("ItemData", "Default"), out created);
      T data = default(T);
      if (!created)
      {
        using (var ms = new MemoryStream(itemData.ReadData()))
          data = new StoredItemVariantReader<T>(new PackedBinaryVariantReader(ms, _arrayCreator, null)).Read();
        // When synchronization changes something, Save runs at once. It writes the data and closes
        // the container before LoadAttachments below wraps the attachments.
        if (MetadataSynchronizer.Synchronize(GetDescriptor().Metadata, data)) Save(data);
      }
      LoadAttachments(data);
      _container.Close();
      return data;
    }

    private void LoadAttachments(T data)
    {
      var hasAttachment = data as IHasAttachments;
      if (hasAttachment == null)
        return;
      // Attachment edits go to this in-memory decorator, and SaveAttachments later pushes them to
      // the container.
      hasAttachment.Attachments = new MemoryAttachmentProviderDecorator(Attachments);
    }

    public void Save(T data)
    {
      MetadataSynchronizer.PrepareForSave(data);
      // Each metadata value is adapted through WrapValue before the container stores it.
      _container.SaveMetadata(data.MetadataValues.Adapt(WrapValue));
      bool created;
      var itemData = _container.Items.GetOrCreateItem(ContainerKey.Create("ItemData", "Default"), out created);
      using (var ms = new MemoryStream())
      {
        new StoredItemVariantWriter<T>(new PackedBinaryVariantWriter(ms)).Write(data);
        ms.Seek(0, SeekOrigin.Begin);
        itemData.WriteData( ms.GetBytes());
      }
      SaveAttachments(data);
      _container.Close();
    }
    
    private void SaveAttachments(T data)
    {
      var hasAttachment = data as IHasAttachments;
      if (hasAttachment == null) return;
      var attachmentProvider = hasAttachment.Attachments as MemoryAttachmentProviderDecorator;
      if (attachmentProvider == null) return;
      // A decorator over this container's own adapter commits directly. Any other inner provider
      // has each attachment's data and metadata copied into this container's attachments. Reset
      // then points the decorator at them, so a later Save takes the direct-commit branch.
      if (attachmentProvider.Inner is AttachmentProviderAdapter)
      {
        attachmentProvider.CommitToInnerProvider();
        return;
      }
      foreach (var attachment in attachmentProvider.Items)
      {
        var physicalAttachment = Attachments.GetItem(attachment.Id, true);
        physicalAttachment.WriteData(attachment.ReadData());
        attachment.Metadata.ForEach(v => physicalAttachment.Metadata[v.Key] = v.Value);
        physicalAttachment.SaveMetadata();
      }
      attachmentProvider.Reset(Attachments);
    }

    private static IMetadataValue WrapValue(IMetadataValue arg)
    {
      return new Forms.Client.ActiveAdaptor.MetadataValueAdapterCore(arg);
    }

    /// <summary>
    /// The container is closed before its parent deletes it by key, and the method returns true
    /// unconditionally.
    /// </summary>
    public bool Delete()
    {
      _container.Close();
      var key = ContainerKey.Create(_itemType, Id);
      _container.Parent.Children.Delete(key);
      return true;
    }
  }
}
