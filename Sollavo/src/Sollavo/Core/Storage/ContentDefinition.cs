using System;

namespace Sollavo.Core.Storage
{
    /// <summary>
    /// Defines an content definition, which identifies contents and metadata contained in a metadata category.
    /// </summary>
    public class ContentDefinition
    {
        private readonly Func<Values.Variant, ContentDefinition, IContainer, Collections.IItemProvider<ContainerKey, IContainerContent>> _contentProviderFactory;

        /// <summary>
        /// Constructs a new ContentDefinition instance.
        /// </summary>
        /// <param name="contentProviderFactory">A factory function object that creates content providers given a variant, a content definition, and a container.</param>
        public ContentDefinition(Func<Values.Variant, ContentDefinition, IContainer, Collections.IItemProvider<ContainerKey, IContainerContent>> contentProviderFactory)
        {
            _contentProviderFactory = contentProviderFactory;
        }

        /// <summary>
        /// Creates a content provider for the given content type.
        /// </summary>
        /// <param name="itemType">The item type represented by the metadata key.</param>
        /// <param name="parent">The parent container.</param>
        /// <returns>A content provider created by the factory.</returns>
        public Collections.IItemProvider<ContainerKey, IContainerContent> CreateContentProvider(Values.Variant itemType, IContainer parent)
        {
            return _contentProviderFactory.Invoke(itemType, this, parent);
        }
    }
}
