using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Metadata;
using Sollavo.Core.Collections;

namespace Sollavo.Core.Storage
{
    /// <summary>
    /// Defines the composition of a container, which is a collection of container and content types stored in a specific container provider.
    /// </summary>
    public class ContainerDefinition
    {
        /// <summary>
        /// Child container types keyed by item type. A definition may reference itself here, which
        /// allows recursive nesting.
        /// </summary>
        private readonly IDictionary<Values.Variant, ContainerDefinition> _containerTypes = new Dictionary<Values.Variant, ContainerDefinition>();
        /// <summary>
        /// Content types keyed by item type, kept separate from container types.
        /// </summary>
        private readonly IDictionary<Values.Variant, ContentDefinition> _contentTypes = new Dictionary<Values.Variant, ContentDefinition>();
        /// <summary>
        /// The factory receives the item type, this definition and the parent container, so
        /// providers can tell which level they serve.
        /// </summary>
        private readonly Func<Values.Variant, ContainerDefinition, IContainer, IItemProvider<ContainerKey, IContainer>> _containerProviderFactory;
        /// <summary>
        /// Metadata reading and writing are supplied by the caller and stored without null checks.
        /// </summary>
        private readonly IDescriptorReader _metadataLoader;
        private readonly IDescriptorWriter _metadataSaver;
        
        /// <summary>
        /// Constructs a new ContainerDefinition instance.
        /// </summary>
        /// <param name="containerProviderFactory">A factory function object that creates container providers given a variant, container definition, and a container object.</param>
        /// <param name="metadataLoader">An object that knows how to load metadata for this container type.</param>
        /// <param name="metadataSaver">An object that knows how to save metadata for this container type.</param>
        public ContainerDefinition(Func<Values.Variant, ContainerDefinition, IContainer, IItemProvider<ContainerKey, IContainer>> containerProviderFactory, IDescriptorReader metadataLoader, IDescriptorWriter metadataSaver)
        {
            _containerProviderFactory = containerProviderFactory;
            _metadataLoader = metadataLoader;
            _metadataSaver = metadataSaver;
        }

        /// <summary>
        /// Gets the container types.
        /// </summary>
        public IDictionary<Values.Variant, ContainerDefinition> ContainerTypes { get { return _containerTypes; } }
        
        /// <summary>
        /// Gets the content types.
        /// </summary>
        public IDictionary<Values.Variant, ContentDefinition> ContentTypes { get { return _contentTypes; } }

        /// <summary>
        /// Adds a container type for the given item type key.
        /// </summary>
        /// <param name="itemType">The metadata key for the type specified by the definition.</param>
        /// <param name="definition">The container definition that specifies members of a given container type.</param>
        public void AddContainerType(Values.Variant itemType, ContainerDefinition definition)
        {
            // The key becomes the sub-key the container's composite provider uses, so each item
            // type may be added only once.
            ContainerTypes.Add(itemType, definition);
        }


        /// <summary>
        /// Adds a content type for the given item type key.
        /// </summary>
        /// <param name="itemType">The metadata key for the type specified by the definition.</param>
        /// <param name="definition">The content definition that specifies a given content type.</param>
        public void AddContentType(Values.Variant itemType, ContentDefinition definition)
        {
            // Adding a duplicate item type throws, following Dictionary.Add.
            ContentTypes.Add(itemType, definition);
        }

        /// <summary>
        /// Creates a container provider for the given container type.
        /// </summary>
        /// <param name="itemType">The item type represented by the metadata key.</param>
        /// <param name="parent">The parent container.</param>
        /// <returns>A container provider created by the factory.</returns>
        public IItemProvider<ContainerKey, IContainer> CreateContainerProvider(Values.Variant itemType, IContainer parent)
        {
            // A new provider is built on every call; Container keeps its own result so this runs
            // only once per container.
            return _containerProviderFactory.Invoke(itemType, this, parent);
        }
        

        /// <summary>
        /// Loads the metadata for the given container.
        /// </summary>
        /// <param name="container">The container for which metadata loads.</param>
        /// <returns>An item provider containing the metadata retrieved from the supplied container.</returns>
        public IItemProvider<MetadataKey, IMetadataValue> LoadMetadata(IContainer container)
        {
            // The container is passed on so the loader can work out where its metadata lives.
            return _metadataLoader.LoadMetadata(container);
        }

        /// <summary>
        /// Saves metadata using the given metadata and container objects.
        /// </summary>
        /// <param name="container">The container that will receive metadata.</param>
        /// <param name="metadata">The metadata to save.</param>
        public void SaveMetadata(IContainer container, IItemProvider<MetadataKey, IMetadataValue> metadata)
        {
            // Saving is delegated entirely, with no check on the arguments.
            _metadataSaver.SaveMetadata(container, metadata);
        }
    }
}
