/*
 * Supplies the file-system implementations of container parts: content stored as files, containers
 * as subfolders, metadata as a descriptor file, and a change observable. The single optional write
 * callback given to the constructor is handed to each content provider and descriptor reader or
 * writer it creates, so they all report the same file paths before overwriting. Both container
 * factories return the same subfolder-based type, so a container and a sub-container are built
 * alike.
 */
using System.Linq;
using System;
using Sollavo.Core.Collections;

namespace Sollavo.Core.Storage.FileSystem
{
    public class FileBasedContainerBuilder : IContainerBuilder
    {
        /// <summary>
        /// May be null, which DataFileContainerContent and FileDescriptorReaderWriter check before
        /// calling it.
        /// </summary>
        private readonly Func<string,bool> _onWriteAction;

        public FileBasedContainerBuilder(Func<string, bool> onWriteAction = null)
        {
            _onWriteAction = onWriteAction;
        }

        public Collections.IItemProvider<ContainerKey, IContainerContent> SubContainerContentFactory(Values.Variant itemType, ContentDefinition definition, IContainer owner)
        {
            return new FileBasedContent(owner, definition, itemType, _onWriteAction);
        }

        public Collections.IItemProvider<ContainerKey, IContainerContent> SameContainerContentFactory(Values.Variant itemType, ContentDefinition definition, IContainer owner)
        {
            return new SameFolderFileBasedContent(owner, definition, itemType, _onWriteAction);
        }

        public Collections.IItemProvider<ContainerKey, IContainer> ContainerFactory(Values.Variant itemType, ContainerDefinition definition, IContainer owner)
        {
            return new SubFolderContainers(owner, definition, itemType);
        }

        public Collections.IItemProvider<ContainerKey, IContainer> SubContainerFactory(Values.Variant itemType, ContainerDefinition definition, IContainer owner)
        {
            return new SubFolderContainers(owner, definition, itemType);
        }

        /// <summary>
        /// Virtual so a subclass can return a different reader; the reader and the writer are
        /// separate instances of one class over the same file name.
        /// </summary>
        public virtual IDescriptorReader GetContainerMetadataReader(string fileName)
        {
            return new FileDescriptorReaderWriter(fileName, _onWriteAction);
        }
        public virtual IDescriptorWriter GetContainerMetadataWriter(string fileName)
        {
            return new FileDescriptorReaderWriter(fileName, _onWriteAction);
        }

        public IContainerObservableChanges<ContainerKey> GetContainerObservableSubjectHost(IContainer container)
        {
            // Uses the first key of the definition's container types; a definition with no types
            // makes First throw InvalidOperationException.
            var containerType = container.ContainerDefinition.ContainerTypes.Keys.First().AsString;
            var context = container.ContainerContext;
            return new FilebasedContainerObservable((Values.Variant)containerType, context, true);
        }
    }
}
