/*
 * Adapts a provider of MemoryNode items keyed by Variant into a provider of IContainer items keyed
 * by ContainerKey. It also republishes the inner provider's add, delete and key-change
 * notifications under the wrapped keys. The constructor gets the inner provider from a factory
 * given the parent's context, then subscribes to its change streams if it offers them. Each inner
 * key is paired with the fixed item type to form a ContainerKey, and unwrapping keeps only the
 * item id. Dispose ends the forwarding subscriptions and then completes the three subjects.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using Sollavo.Core.Collections;
using Sollavo.Core.Values;

namespace Sollavo.Core.Storage.Memory
{
    public class ChildNodeContainers : ItemProviderAdapter<Variant, ContainerKey, MemoryNode, IContainer>, IContainerObservableChanges<ContainerKey>, IDisposable
    {
        #region Fields

        private readonly ContainerDefinition _definition;
        private readonly Variant _itemType;
        private readonly IContainer _parent;
        private readonly Subject<ContainerKey> _itemAdded = new Subject<ContainerKey>();
        private readonly Subject<ContainerKey> _itemDeleted = new Subject<ContainerKey>();
        private readonly Subject<Tuple<ContainerKey, ContainerKey>> _keyChanges = new Subject<Tuple<ContainerKey, ContainerKey>>();
        private readonly CompositeDisposable _subscriptions = new CompositeDisposable();

        #endregion Fields

        #region Constructors

        public ChildNodeContainers(IContainer parent, Func<IContainerContext, IItemProvider<Variant, MemoryNode>> factory, ContainerDefinition definition, Variant itemType)
            : base(null)
        {
            // The base is given null, so the inner provider is set here from the factory, and the
            // adapter has no items until this line runs.
            _inner = factory(parent.ContainerContext);
            // If the inner provider does not publish changes, the cast yields null and Register
            // returns early, leaving all three streams silent.
            Register(_inner as IItemProviderChanges<Variant, MemoryNode>);
            _parent = parent;
            _definition = definition;
            _itemType = itemType;
        }

        private void Register(IItemProviderChanges<Variant, MemoryNode> provider)
        {
            if (provider == null)
            {
                return;
            }

            // Added items arrive as whole nodes and are keyed by their Id, while deletions arrive
            // as bare keys, and each key change is a pair of old and new keys wrapped separately.
            _subscriptions.Add(provider.ItemsAdded.Subscribe(i => _itemAdded.OnNext(WrapKey(i.Id))));
            _subscriptions.Add(provider.ItemsDeleted.Subscribe(i => _itemDeleted.OnNext(WrapKey(i))));
            _subscriptions.Add(provider.KeyChanges.Subscribe(i => _keyChanges.OnNext(new Tuple<ContainerKey, ContainerKey>(WrapKey(i.Item1), WrapKey(i.Item2)))));
        }

        #endregion Constructors

        #region Properties

        public IObservable<ContainerKey> ItemsAdded => _itemAdded;

        public IObservable<ContainerKey> ItemsDeleted => _itemDeleted;

        public IObservable<Tuple<ContainerKey, ContainerKey>> KeyChanges => _keyChanges;

        #endregion Properties

        #region Methods

        protected override IContainer WrapItem(MemoryNode innerItem)
        {
            // A new Container is built on each call, so two reads of the same node give two
            // distinct wrapper objects.
            return new Container(_parent, WrapKey(innerItem.Id), new ContainerContext(innerItem.Id), _definition);
        }

        protected override ContainerKey WrapKey(Variant innerKey)
        {
            // For example, item type T with inner key 5 gives the ContainerKey (T, 5), and
            // UnWrapKey on that key returns 5 with the type dropped.
            return ContainerKey.Create(_itemType, innerKey);
        }

        protected override Variant UnWrapKey(ContainerKey outerKey)
        {
            return outerKey.ItemId;
        }

        #endregion Methods

        public void Dispose()
        {
            // The subscriptions are disposed first, so no inner event can reach a subject after
            // that subject has completed.
            _subscriptions.Dispose();
            _itemAdded.OnCompleted();
            _itemDeleted.OnCompleted();
            _keyChanges.OnCompleted();
        }
    }
}
