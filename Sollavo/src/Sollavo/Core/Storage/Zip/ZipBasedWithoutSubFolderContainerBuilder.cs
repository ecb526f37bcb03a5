/*
 * Returns the same providers as ZipBasedContainerBuilder, but ContainerFactory passes false
 * instead of true to ZipFileContainers. The extension starts as .zip, and the observable host gets
 * an empty variant plus a switch fixed at construction.
 */
using Sollavo.Core.Collections;
using Sollavo.Core.Values;

namespace Sollavo.Core.Storage.Zip
{
    public class ZipBasedWithoutSubFolderContainerBuilder : IZipContainerBuilder
    {
        private readonly bool _enableContainerObservable;

        /// <summary>
        /// The flag defaults to true and is passed unchanged to every FilebasedContainerObservable
        /// this builder creates.
        /// </summary>
        public ZipBasedWithoutSubFolderContainerBuilder(bool enableContainerObservable = true)
        {
            OutputExtension = ".zip";
            _enableContainerObservable = enableContainerObservable;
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
            return new ZipFileContainers(owner, definition, itemType, false, OutputExtension);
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
        /// ContainerFactory reads this on each call, so changing it later affects only providers
        /// created afterwards.
        /// </summary>
        public string OutputExtension { get; set; }

        public IContainerObservableChanges<ContainerKey> GetContainerObservableSubjectHost(IContainer container)
        {
            var context = container.ContainerContext;
            
            // Unlike ZipBasedContainerBuilder, neither item type nor extension goes into the
            // variant; it is always empty here.
            return new FilebasedContainerObservable((Variant)string.Empty, context, _enableContainerObservable);
        }
    }
}
