/*
 * A node in a tree of containers, keyed by ContainerKey, with a parent, child containers and
 * content items, plus a context, a definition and a settable subfolder. It opens and closes,
 * filters children and items by a Variant type, and saves or loads its metadata as an item
 * provider.
 */
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;

namespace Sollavo.Core.Storage
{
    public interface IContainer : IIdentifiable<ContainerKey>
    {
        IContainer Parent { get; }
        IContainerContext ContainerContext { get; }
        ContainerDefinition ContainerDefinition { get; }
        string SubFolder { get; set; }

        void Open();
        void Close();

        IItemProvider<ContainerKey, IContainer> Children { get; }
        IItemProvider<ContainerKey, IContainerContent> Items { get; }

        IItemProvider<ContainerKey, IContainer> ChildrenOfType(Variant itemType);
        IItemProvider<ContainerKey, IContainerContent> ItemsOfType(Variant itemType);

        void SaveMetadata(IItemProvider<MetadataKey, IMetadataValue> metadata);
        IItemProvider<MetadataKey, IMetadataValue> LoadMetadata();
    }
}
