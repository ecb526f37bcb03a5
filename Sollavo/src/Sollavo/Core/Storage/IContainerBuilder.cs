/*
 * Builds container storage: item providers for contents and for child containers from a Variant
 * type, a definition and the owning container. It also supplies metadata readers and writers
 * chosen by context name, and a change notification host for a container.
 */
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;

namespace Sollavo.Core.Storage
{
    public interface IContainerBuilder
    {
        IItemProvider<ContainerKey, IContainerContent> SubContainerContentFactory(Variant itemType, ContentDefinition definition, IContainer owner);
        IItemProvider<ContainerKey, IContainerContent> SameContainerContentFactory(Variant itemType, ContentDefinition definition, IContainer owner);

        IItemProvider<ContainerKey, IContainer> ContainerFactory(Variant itemType, ContainerDefinition definition, IContainer owner);
        IItemProvider<ContainerKey, IContainer> SubContainerFactory(Variant itemType, ContainerDefinition definition, IContainer owner);

        IDescriptorReader GetContainerMetadataReader(string contextName);
        IDescriptorWriter GetContainerMetadataWriter(string contextName);
        /// <summary>
        /// The host returned is disposable and reports added and deleted keys through its
        /// observables.
        /// </summary>
        IContainerObservableChanges<ContainerKey> GetContainerObservableSubjectHost(IContainer container);
    }
}
