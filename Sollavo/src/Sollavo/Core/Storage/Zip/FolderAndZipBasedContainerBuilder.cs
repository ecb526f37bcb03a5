/*
 * Supplies the storage pieces a container needs by constructing a new provider, descriptor reader
 * or writer, or change observable on each call, with nothing cached between calls. The content and
 * container factories pass the owner, definition and item type straight to zip- and folder-based
 * providers. Metadata reading and writing both go through one reader-writer type built from the
 * file name.
 */
namespace Sollavo.Core.Storage.Zip
{
    using System.Linq;
    using Sollavo.Core.Collections;
    using Sollavo.Core.Values;

    /// <summary>
    /// Builds container content from zip entries and containers from folders and zip files.
    /// </summary>
    public class FolderAndZipBasedContainerBuilder : IContainerBuilder
    {
        /// <summary>
        /// Each factory call returns a fresh provider, so two calls for the same owner and type
        /// give independent instances.
        /// </summary>
        public IItemProvider<ContainerKey, IContainerContent>
            SubContainerContentFactory(Variant itemType, ContentDefinition definition, IContainer owner)
        {
            return new ZipEntryBasedContent(owner, definition, itemType);
        }

        public IItemProvider<ContainerKey, IContainerContent>
            SameContainerContentFactory(Variant itemType, ContentDefinition definition, IContainer owner)
        {
            return new SameZipFolderZipEntryBasedContent(owner, definition, itemType);
        }

        public IItemProvider<ContainerKey, IContainer>
            ContainerFactory(Variant itemType, ContainerDefinition definition, IContainer owner)
        {
            return new FolderAndZipFileContainers(owner, definition, itemType);
        }

        public IItemProvider<ContainerKey, IContainer>
            SubContainerFactory(Variant itemType, ContainerDefinition definition, IContainer owner)
        {
            return new ZipSubFolderContainers(owner, definition, itemType);
        }

        /// <summary>
        /// Reader and writer come from the same type, but each call builds its own instance for the
        /// given file name.
        /// </summary>
        public IDescriptorReader GetContainerMetadataReader(string fileName)
        {
            return new FolderAndZipDescriptorReaderWriter(fileName);
        }

        public IDescriptorWriter GetContainerMetadataWriter(string fileName)
        {
            return new FolderAndZipDescriptorReaderWriter(fileName);
        }

        public IContainerObservableChanges<ContainerKey> GetContainerObservableSubjectHost(IContainer container)
        {
            // The first declared container type supplies the root name. First throws when no
            // container types are defined.
            var rootName = container.ContainerDefinition.ContainerTypes.Keys.First().AsString;
            var context = container.ContainerContext;

            // The change observable is built from the root name and the container's context only.
            return new FilebasedContainerObservable(rootName, context);
        }
    }
}
