/*
 * Builds the zip-backed storage pieces: child containers from zip files, sub-containers from
 * folders inside a zip, content from zip entries, and metadata kept as an entry inside the zip.
 * ContainerFactory passes true and OutputExtension to ZipFileContainers.
 * GetContainerObservableSubjectHost builds a FilebasedContainerObservable keyed by the container's
 * first item type joined to the zip context's extension.
 */
using System;
using System.Linq;
using Sollavo.Core.Collections;
using Sollavo.Core.Values;

namespace Sollavo.Core.Storage.Zip
{
    public class ZipBasedContainerBuilder : IZipContainerBuilder
    {
        private readonly Func<string, bool> _onWriteFunc;

        public ZipBasedContainerBuilder(string itemSuffix, Func<string, bool> onWriteFunc = null)
        {
            OutputExtension = itemSuffix;
            _onWriteFunc = onWriteFunc;
        }

        /// <summary>
        /// Without an explicit suffix the output extension is ".zip".
        /// </summary>
        public ZipBasedContainerBuilder(Func<string, bool> onWriteFunc = null) : this(".zip", onWriteFunc)
        {
        }

        public IItemProvider<ContainerKey, IContainerContent> SubContainerContentFactory(Variant itemType,
            ContentDefinition definition, IContainer owner)
        {
            return new ZipEntryBasedContent(owner, definition, itemType);
        }

        public IItemProvider<ContainerKey, IContainerContent> SameContainerContentFactory(Variant itemType,
            ContentDefinition definition, IContainer owner)
        {
            return new SameZipFolderZipEntryBasedContent(owner, definition, itemType);
        }

        public IItemProvider<ContainerKey, IContainer> ContainerFactory(Variant itemType, ContainerDefinition definition, IContainer owner)
        {
            return new ZipFileContainers(owner, definition, itemType, true, OutputExtension);
        }

        public IItemProvider<ContainerKey, IContainer> SubContainerFactory(Variant itemType, ContainerDefinition definition, IContainer owner)
        {
            return new ZipSubFolderContainers(owner, definition, itemType);
        }

        public IDescriptorReader GetContainerMetadataReader(string fileName)
        {
            return new ZipDescriptorReaderWriter(fileName);
        }

        public IDescriptorWriter GetContainerMetadataWriter(string fileName)
        {
            return new ZipDescriptorReaderWriter(fileName);
        }

        /// <summary>
        /// Settable after construction; ContainerFactory reads it on each call, so a change affects
        /// only providers created afterwards.
        /// </summary>
        public string OutputExtension { get; set; }

        public IContainerObservableChanges<ContainerKey> GetContainerObservableSubjectHost(IContainer container)
        {
            var extension = string.Empty;
            // This tests the container's context, so the extension is found only if the context
            // is a ZipContainerContext.
            if (container.ContainerContext is ZipContainerContext zipContext)
            {
                extension = zipContext.OutputExtension;
            }

            // Only the first ContainerTypes key is used, and an empty set makes First throw.
            // Example: type "doc" with extension ".zip" gives the variant "doc.zip".
            var itemType = container.ContainerDefinition.ContainerTypes.Keys.First().AsString;

            var context = container.ContainerContext;

            return new FilebasedContainerObservable((Variant)(itemType + extension), context, true);
        }
    }
}
