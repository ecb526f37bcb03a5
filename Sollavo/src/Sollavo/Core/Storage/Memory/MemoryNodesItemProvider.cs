/*
 * Stores child MemoryNodes in a dictionary keyed by Variant and reports changes through Rx
 * subjects. Additions, deletions and key changes are announced only while Enabled is true. Enabled
 * starts false, so subscribers see nothing until it is switched on. ItemsModified has no producer
 * here. Nodes are created only by GetOrCreateItem, which sets each node's Id to its key.
 */
namespace Sollavo.Core.Storage.Memory
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reactive.Subjects;
    using Collections;
    using Values;

    public class MemoryNodesItemProvider :
        IItemProvider<Variant, MemoryNode>
    {
        public MemoryNodesItemProvider()
        {
            _innerContainer = new Dictionary<Variant, MemoryNode>();
        }

        public IEnumerable<MemoryNode> Items
        {
            get { return _innerContainer.Values; }
        }

        public int Count
        {
            get { return _innerContainer.Count; }
        }

        /// <summary>
        /// Sorted by node Id with the default comparer for Variant; after ChangeKey a node's Id can
        /// differ from its dictionary key.
        /// </summary>
        public IEnumerable<MemoryNode> SortedItems
        {
            get { return Items.OrderBy(df => df.Id); }
        }

        /// <summary>
        /// A missing key gives null instead of throwing.
        /// </summary>
        public MemoryNode GetItem(Variant key)
        {
            MemoryNode result;

            _innerContainer.TryGetValue(key, out result);

            return result;
        }

        /// <summary>
        /// An existing key returns the stored node with created false and raises no notification. A
        /// new key creates, stores and announces the node.
        /// </summary>
        public MemoryNode GetOrCreateItem(Variant key, out bool created)
        {
            created = false;

            if (!_innerContainer.ContainsKey(key))
            {
                created = true;

                var newItem = new MemoryNode(key);

                _innerContainer[key] = newItem;

                if (Enabled)
                {
                    _itemAdded.OnNext(newItem);
                }
            }

            // Reads back through the dictionary, so the caller gets the stored instance in both
            // cases.
            return GetItem(key);
        }

        /// <summary>
        /// Returns false and does nothing if oldKey is absent. Any node already stored at newKey is
        /// replaced without a delete notification.
        /// </summary>
        public bool ChangeKey(Variant oldKey, Variant newKey)
        {
            if (_innerContainer.ContainsKey(oldKey))
            {
                var oldItem = GetItem(oldKey);
                // Going through Delete means that, while Enabled, subscribers get ItemsDeleted for
                // oldKey before KeyChanges reports the move.
                Delete(oldKey);

                _innerContainer[newKey] = oldItem;

                if (Enabled)
                {
                    _keyChanges.OnNext(Tuple.Create(oldKey, newKey));
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true only if the key was present. The removed key, not the node, is published.
        /// </summary>
        public bool Delete(Variant key)
        {
            if (_innerContainer.ContainsKey(key))
            {
                _innerContainer.Remove(key);

                if (Enabled)
                {
                    _itemRemoved.OnNext(key);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Always writable; every mutating method changes the dictionary directly.
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        private readonly Dictionary<Variant, MemoryNode> _innerContainer;

        private readonly Subject<MemoryNode> _itemAdded = new Subject<MemoryNode>();

        private readonly Subject<Variant> _itemRemoved = new Subject<Variant>();

        private readonly Subject<MemoryNode> _itemModified =
            new Subject<MemoryNode>();

        private readonly Subject<Tuple<Variant, Variant>> _keyChanges =
            new Subject<Tuple<Variant, Variant>>();

        public IObservable<MemoryNode> ItemsAdded
        {
            get { return _itemAdded; }
        }

        public IObservable<Variant> ItemsDeleted
        {
            get { return _itemRemoved; }
        }

        public IObservable<MemoryNode> ItemsModified
        {
            get { return _itemModified; }
        }

        public IObservable<Tuple<Variant, Variant>> KeyChanges
        {
            get { return _keyChanges; }
        }

        public bool Enabled { get; set; }
    }
}
