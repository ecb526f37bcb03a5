/*
 * Presents in-memory data items as container content through an adapter over a DataItem provider.
 * Inner Variant keys are wrapped into ContainerKeys with this instance's item type, and items
 * become content via the supplied factory. The inner provider is shared per parent configuration
 * through a static dictionary, so all instances of this class with the same configuration see the
 * same items. That dictionary belongs to this class alone, so its items are kept apart from
 * MemoryBasedContent's items for the same configuration.
 */
namespace Sollavo.Core.Storage.Memory
{
    using System;
    using System.Collections.Generic;
    using Collections;
    using Values;

    public class SameNodeMemoryBasedContent : ItemProviderAdapter<Variant, ContainerKey, DataItem, IContainerContent>
    {
        private readonly ContentDefinition _definition;
        private readonly Variant _itemType;
        private readonly IContainer _parent;
        private readonly Func<IContainer, Variant, DataItem, IContainerContent> _contentFactory;

        public SameNodeMemoryBasedContent(
            IContainer parent,
            ContentDefinition definition,
            Variant itemType,
            Func<IContainer, Variant, DataItem, IContainerContent> contentFactory)
            : base(null)
        {
            _contentFactory = contentFactory;
            _parent = parent;
            // Depends on _parent already being set, because CreateDataItemProvider reads the
            // parent's configuration; base(null) leaves _inner unset until here.
            _inner = CreateDataItemProvider();
            _definition = definition;
            _itemType = itemType;
        }

        private IItemProvider<Variant, DataItem> CreateDataItemProvider()
        {
            DataItemsProvider provider;
            // Create-and-register happens only for the first instance with a given configuration;
            // later ones reuse that provider.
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
            return ContainerKey.Create(_itemType, innerKey);
        }

        /// <summary>
        /// Only the item id is kept, so the item type in the ContainerKey plays no part in finding
        /// the inner item.
        /// </summary>
        protected override Variant UnWrapKey(ContainerKey outerKey)
        {
            return outerKey.ItemId;
        }

        /// <summary>
        /// Shared across all instances of this class for the lifetime of the type; no shown code
        /// removes entries.
        /// </summary>
        private static readonly Dictionary<Variant, DataItemsProvider> ProviderDictionary =
            new Dictionary<Variant, DataItemsProvider>();
    }
}
