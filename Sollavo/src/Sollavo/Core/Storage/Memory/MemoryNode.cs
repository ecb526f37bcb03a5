/*
 * A node in an in-memory tree, holding an id, a provider of child nodes and its own provider of
 * data items; both providers start empty.
 */
namespace Sollavo.Core.Storage.Memory
{
    using Collections;
    using Values;

    public class MemoryNode : IIdentifiable<Variant>
    {
        public MemoryNode(Variant id)
        {
            Id = id;
            _nodes = new MemoryNodesItemProvider();
            _dataItems = new DataItemsProvider();
        }

        public IItemProvider<Variant, MemoryNode> Nodes
        {
            get { return _nodes; }
        }

        public IItemProvider<Variant, DataItem> DataItems
        {
            get { return _dataItems; }
        }

        /// <summary>
        /// Fixed at construction; MemoryNodesItemProvider.ChangeKey moves a node to a new key
        /// without changing this Id.
        /// </summary>
        public Variant Id { get; private set; }

        private readonly IItemProvider<Variant, DataItem> _dataItems;
        private readonly IItemProvider<Variant, MemoryNode> _nodes;
    }
}
