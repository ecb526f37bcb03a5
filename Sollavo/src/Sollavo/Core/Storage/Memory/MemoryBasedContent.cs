/*
 * Presents in-memory data items as container content by adapting an inner DataItem provider. Inner
 * Variant keys become ContainerKeys that carry this instance's item type, and each item is turned
 * into content by the supplied factory. The inner provider comes from a static dictionary keyed by
 * the parent's configuration. Every instance built for the same configuration therefore reads and
 * writes the same items, whatever item type or definition it was given. Nothing here removes
 * providers from that dictionary.
 */
namespace Sollavo.Core.Storage.Memory
{
    using System;
    using System.Collections.Generic;
    using Collections;
    using Values;

    public class MemoryBasedContent : ItemProviderAdapter<Variant, ContainerKey, DataItem, IContainerContent>
    {
        private readonly ContentDefinition _definition;
        private readonly Variant _itemType;
        private readonly IContainer _parent;
        private readonly Func<IContainer, Variant, DataItem, IContainerContent> _contentFactory;

        public MemoryBasedContent(
            IContainer parent,
            ContentDefinition definition,
            Variant itemType,
            Func<IContainer, Variant, DataItem, IContainerContent> contentFactory)
            : base(null)
        {
            _contentFactory = contentFactory;
            _parent = parent;
            // Must run after _parent is assigned, because CreateDataItemProvider reads the
            // parent's configuration. base(null) leaves _inner empty until this line.
            _inner = CreateDataItemProvider();
            _definition = definition;
            _itemType = itemType;
        }

        private IItemProvider<Variant, DataItem> CreateDataItemProvider()
        {
            DataItemsProvider provider;
            // The first instance for a configuration creates and registers the provider; later
            // instances reuse it.
            if (!ProviderDictionary.TryGetValue(
                _parent.ContainerContext.Configuration,
                out provider))
            {
                provider =
                    new DataItemsProvider();

                ProviderDictionary[_parent.ContainerContext.Configuration] = provider;
            }

            return provider;
        }

        protected override IContainerContent WrapItem(DataItem innerItem)
        {
            return _contentFactory(_parent, _itemType, innerItem);
        }

        protected override ContainerKey WrapKey(Variant innerKey)
        {
            // WrapKey and UnWrapKey round-trip only the item id. UnWrapKey drops the item type, so
            // a key built with another item type still reaches the same inner item.
            return ContainerKey.Create(_itemType, innerKey);
        }

        protected override Variant UnWrapKey(ContainerKey outerKey)
        {
            return outerKey.ItemId;
        }

        /// <summary>
        /// Static, so it is shared by all instances of this class but kept separate from
        /// SameNodeMemoryBasedContent's dictionary.
        /// </summary>
        private static readonly Dictionary<Variant, DataItemsProvider> ProviderDictionary =
            new Dictionary<Variant, DataItemsProvider>();
    }
}
