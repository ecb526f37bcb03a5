/*
 * Builds the in-memory storage pieces: content providers, container providers, descriptor
 * reader-writers and change observables. Container providers draw their nodes from a static
 * dictionary that holds one MemoryNodesItemProvider per configuration value, so every builder in
 * the process shares the nodes for the same configuration. Content objects come from a factory,
 * which by default makes a DataItemContainerContent. Each builder creates its descriptor reader
 * and writer lazily as a single object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage.Query;
using Sollavo.Core.Values;

namespace Sollavo.Core.Storage.Memory
{
    public class MemoryBasedContainerBuilder : IContainerBuilder
    {
        #region Fields

        /// <summary>
        /// The dictionary is static, so every builder instance shares it, and nothing here removes
        /// entries from it.
        /// </summary>
        private static readonly Dictionary<Variant, MemoryNodesItemProvider> ProviderDictionary = new Dictionary<Variant, MemoryNodesItemProvider>();
        private readonly Func<IContainer, Variant, DataItem, IContainerContent> _contentFactory;
        private MemoryDescriptorReaderWriter _descriptorReaderWriter;

        #endregion Fields

        #region Constructors

        public MemoryBasedContainerBuilder()
            : this((c, k, i) => new DataItemContainerContent(c, k, i))
        {
        }

        public MemoryBasedContainerBuilder(Func<IContainer, Variant, DataItem, IContainerContent> contentFactory)
        {
            _contentFactory = contentFactory;
        }

        #endregion Constructors

        #region Methods

        private static IItemProvider<Variant, MemoryNode> CreateMemoryNodeProvider(IContainerContext containerContext)
        {
            // The first request for a configuration creates its provider, and every later request,
            // from any builder, gets that same instance.
            if (!ProviderDictionary.TryGetValue(containerContext.Configuration, out var innerProvider))
            {
                innerProvider = new MemoryNodesItemProvider();
                ProviderDictionary[containerContext.Configuration] = innerProvider;
            }

            return innerProvider;
        }

        public IItemProvider<ContainerKey, IContainerContent> SubContainerContentFactory(Variant itemType, ContentDefinition definition, IContainer owner)
        {
            return new MemoryBasedContent(owner, definition, itemType, _contentFactory);
        }

        public IItemProvider<ContainerKey, IContainerContent> SameContainerContentFactory(Variant itemType, ContentDefinition definition, IContainer owner)
        {
            return new SameNodeMemoryBasedContent(owner, definition, itemType, _contentFactory);
        }

        public IItemProvider<ContainerKey, IContainer> ContainerFactory(Variant itemType, ContainerDefinition definition, IContainer owner)
        {
            // ContainerFactory and SubContainerFactory build the same kind of object from the same
            // arguments.
            return new ChildNodeContainers(owner, CreateMemoryNodeProvider, definition, itemType);
        }

        public IItemProvider<ContainerKey, IContainer> SubContainerFactory(Variant itemType, ContainerDefinition definition, IContainer owner)
        {
            return new ChildNodeContainers(owner, CreateMemoryNodeProvider, definition, itemType);
        }

        public IDescriptorReader GetContainerMetadataReader(string fileName)
        {
            return GetReaderWriter(fileName);
        }

        public IDescriptorWriter GetContainerMetadataWriter(string fileName)
        {
            return GetReaderWriter(fileName);
        }

        private MemoryDescriptorReaderWriter GetReaderWriter(string fileName)
        {
            // The first fileName creates the object; later calls return it whatever fileName they
            // pass, so the reader and the writer are one instance.
            return _descriptorReaderWriter ?? (_descriptorReaderWriter = new MemoryDescriptorReaderWriter(fileName));
        }

        public IContainerObservableChanges<ContainerKey> GetContainerObservableSubjectHost(IContainer container)
        {
            // The first key of ContainerTypes is used as the item type, and First throws if the
            // definition has no container types.
            var itemType = container.ContainerDefinition.ContainerTypes.Keys.First().AsString;
            var context = container.ContainerContext;
            // The cast yields null if the provider lacks change notifications; ChildNodeContainers
            // does implement them.
            var innerProvider = ContainerFactory(itemType, container.ContainerDefinition, container) as IContainerObservableChanges<ContainerKey>;

            return new MemoryContainerObservable(itemType, context, innerProvider);
        }

        public IQueryable<IMetadataValue> GetDescriptorQueryableItems(Expression expression)
        {
            var innerProvider = new DescriptorFinder();
            return innerProvider.Find(expression).AsQueryable();
        }

        #endregion Methods
    }
}
