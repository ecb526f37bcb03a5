using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;
using Sollavo.Core.Identity;

namespace Sollavo.Core.Storage
{
    /// <summary>
    /// Represents a container in a storage structure.
    /// </summary>
    public class Container : IContainer
    {
        private readonly ContainerDefinition _containerDefinition;
        
        private readonly ContainerKey _id;
        private readonly IContainer _parent;
        /// <summary>
        /// Created lazily on first access, because the factories need a fully built container as
        /// parent.
        /// </summary>
        private CompositeItemProvider<ContainerKey, IContainer, Values.Variant> _childContainers;
        /// <summary>
        /// Built lazily as well, once per container instance.
        /// </summary>
        private CompositeItemProvider<ContainerKey, IContainerContent, Values.Variant> _childContent;
        
        public Container(IContainer parent, ContainerKey id, IContainerContext containerContext, ContainerDefinition containerDefinition)
        {
            // The context is stored per container, but filtering always reads the root's context.
            ContainerContext = containerContext;
            _parent = parent;
            _id = id;
            _containerDefinition = containerDefinition;
            // Defaults to empty rather than null so callers can join paths without a null check.
            SubFolder = "";
        }

        /// <summary>
        /// Gets the container definition.
        /// </summary>
        public ContainerDefinition ContainerDefinition { get { return _containerDefinition; } }


        /// <summary>
        /// Gets or sets a sub-folder, mainly for internal use.
        /// </summary>
        public string SubFolder
        {
            get;
            set;
        }


        /// <summary>
        /// Gets the container context.
        /// </summary>
        public IContainerContext ContainerContext { get; private set; }

        /// <summary>
        /// Saves a metadata object containing a set of key/value pairs about itself and its children, including items.
        /// </summary>
        /// <param name="metadata">An object containing key/value pairs with which to build a descriptor.</param>
        public void SaveMetadata(IItemProvider<MetadataKey, IMetadataValue> metadata)
        {
            // Passing itself lets the shared definition serve every container of this type.
            _containerDefinition.SaveMetadata(this, metadata);
        }


        /// <summary>
        /// Loads the metadata associated with the container.
        /// </summary>
        /// <returns>An item provider containing metadata retrieved from the container.</returns>
        public IItemProvider<MetadataKey, IMetadataValue> LoadMetadata()
        {
            return _containerDefinition.LoadMetadata(this);
        }

        /// <summary>
        /// Gets the unique identifier for this container in the form of (item type, item id).
        /// </summary>
        public ContainerKey Id { get { return _id; } }

        /// <summary>
        /// Gets the container's parent container.
        /// </summary>
        public IContainer Parent { get { return _parent; } }


        /// <summary>
        /// Gets a collection of child containers.
        /// </summary>
        public IItemProvider<ContainerKey, IContainer> Children
        {
            get
            {
                // Providers are built on first access and reused afterwards.
                ConfigureChildContainers();
                return _childContainers;
            }
        }

        public IItemProvider<ContainerKey, IContainer> ChildrenOfType(Values.Variant itemType)
        {
            ConfigureChildContainers();
            // Throws KeyNotFoundException when the item type is not one of the definition's
            // container types.
            return _childContainers.GetInnerProvider(itemType);
        }

        /// <summary>
        /// Gets a collection of the container's content items.
        /// </summary>          
        public IItemProvider<ContainerKey, IContainerContent> Items
        {
            get
            {
                ConfigureChildContent();
                return _childContent;
            }
        }

        public IItemProvider<ContainerKey, IContainerContent> ItemsOfType(Values.Variant itemType)
        {
            ConfigureChildContent();
            // Throws when the item type is not among the definition's content types.
            return _childContent.GetInnerProvider(itemType);
        }

        private void ConfigureChildContainers()
        {
            if (_childContainers == null)
            {
                // Child keys are routed to providers by their ItemType.
                _childContainers = new CompositeItemProvider<ContainerKey, IContainer, Values.Variant>(k => k.ItemType);
                foreach (KeyValuePair<Values.Variant, ContainerDefinition> type in _containerDefinition.ContainerTypes)
                {
                    // Each type's provider receives this container as parent, which is how
                    // GetRootParent can walk upward.
                    _childContainers.AddProvider(type.Key, type.Value.CreateContainerProvider(type.Key, this));
                }
            }
        }

        private void ConfigureChildContent()
        {
            // Child containers are always set up before content, so content factories can rely on
            // them existing.
            ConfigureChildContainers();

            if (_childContent == null)
            {
                _childContent = new CompositeItemProvider<ContainerKey, IContainerContent, Values.Variant>(k => k.ItemType);
                foreach (KeyValuePair<Values.Variant, ContentDefinition> type in _containerDefinition.ContentTypes)
                {
                    _childContent.AddProvider(type.Key, type.Value.CreateContentProvider(type.Key, this));
                }
            }
        }
        /// <summary>
        /// Opens top-down: this context first, then the children recursively. Enumerating Children
        /// creates the child providers if needed.
        /// </summary>
        public void Open()
        {
            if (ContainerContext != null)
            {
                ContainerContext.Open();
            }

            foreach (IContainer child in Children.Items)
            {
                child.Open();
            }
        }

        /// <summary>
        /// Closes in reverse order to Open: the children first, then this context.
        /// </summary>
        public void Close()
        {
            foreach (IContainer child in Children.Items)
            {
                child.Close();
            }

            if (ContainerContext != null)
            {
                ContainerContext.Close();
            }
        }
    }
}
