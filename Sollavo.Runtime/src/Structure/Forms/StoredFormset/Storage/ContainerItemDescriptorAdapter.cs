/*
 * Presents containers as formset descriptors keyed by FormsetId, mapping each id to a container
 * key of type "Descriptor" and back. Each descriptor is built from the container's id and a fresh
 * LoadMetadata call, so every WrapItem call reads metadata from storage.
 */
using System.Linq;
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset.Storage
{
    public class ContainerItemDescriptorAdapter:ItemProviderAdapter<ContainerKey,FormsetId,IContainer,IFormsetDescriptor>,IQueryableItemProvider<FormsetId,IFormsetDescriptor>
    {
        public ContainerItemDescriptorAdapter(IItemProvider<ContainerKey, IContainer> inner):base(inner)
        {
        }
        
        protected override IFormsetDescriptor WrapItem(IContainer innerItem)
        {
            var metadata = innerItem.LoadMetadata();
            return new FormsetDescriptor(innerItem.Id.ToFormsetId(), new ItemProviderMetadata(metadata));
        }

        protected override FormsetId WrapKey(ContainerKey innerKey)
        {
            return innerKey.ToFormsetId();
        }

        protected override ContainerKey UnWrapKey(FormsetId outerKey)
        {
            return outerKey.ToContainerKey("Descriptor");
        }

        public IQueryable<IFormsetDescriptor> QueryableItems
        {
            // Wraps Items with LINQ AsQueryable, so queries run over the wrapped descriptors.
            get { return Items.AsQueryable(); }
        }


    }
}
