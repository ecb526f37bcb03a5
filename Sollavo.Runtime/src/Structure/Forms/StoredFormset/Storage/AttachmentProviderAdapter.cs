/*
 * Turns a provider of storage containers into an attachment provider by wrapping each container in
 * an AttachmentAdapter and translating keys both ways. Outer keys are plain values and inner keys
 * are container keys of type "Attachments", so UnWrapKey(x) gives ("Attachments", x) and WrapKey
 * hands back its item id x.
 */
using Sollavo.Core.Collections;
using Sollavo.Core.Storage;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset.Storage
{
    public class AttachmentProviderAdapter:ItemProviderAdapter<ContainerKey,Variant,IContainer,IAttachment>,IAttachmentProvider
    {
        /// <summary>
        /// Keeps its default value when the single-argument constructor is used.
        /// </summary>
        private readonly Variant _storagePath;

        [System.Obsolete("The container information is needed to determine if attachments needs to be copied to a different container")]
        public AttachmentProviderAdapter(IItemProvider<ContainerKey, IContainer> inner):base(inner)
        {
        }

        public AttachmentProviderAdapter(IItemProvider<ContainerKey, IContainer> inner, Variant storagePath):base(inner)
        {
            _storagePath = storagePath;
        }

        protected override IAttachment WrapItem(IContainer innerItem)
        {
            return new AttachmentAdapter(innerItem);
        }

        protected override Variant WrapKey(ContainerKey innerKey)
        {
            return innerKey.ItemId;
        }

        protected override ContainerKey UnWrapKey(Variant outerKey)
        {
            return ContainerKey.Create((Variant)"Attachments", outerKey);
        }

        public Variant StoragePath
        {
            get { return _storagePath; }
        }
    }
}
