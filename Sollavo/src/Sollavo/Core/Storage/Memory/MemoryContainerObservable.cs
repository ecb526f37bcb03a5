/*
 * Republishes add and delete notifications from an optional source change feed through its own Rx
 * subjects. The key-change stream has no producer in this class, so it only signals completion, on
 * Dispose. Dispose completes all three streams, ending every subscriber's sequence.
 */
namespace Sollavo.Core.Storage.Memory
{
    using System;
    using System.Reactive.Subjects;
    using Values;

    public class MemoryContainerObservable : IContainerObservableChanges<ContainerKey>
    {
        public MemoryContainerObservable(
            Variant itemType,
            IContainerContext containerContext,
            IContainerObservableChanges<ContainerKey> containerFactory)
        {
            _itemType = itemType;
            _containerContext = containerContext;
            _containerFactory = containerFactory;

            // With a null source, ItemsAdded and ItemsDeleted stay silent until Dispose completes
            // them.
            if (_containerFactory != null)
            {
                // Keys are forwarded as they arrive; EnableRaisingEvents is not checked.
                _containerFactory.ItemsAdded.Subscribe(i => _itemAdded.OnNext(i));
                _containerFactory.ItemsDeleted.Subscribe(i => _itemDeleted.OnNext(i));
            }
        }

        public void Dispose()
        {
            // After completion, a Subject ignores further OnNext calls, so source events after
            // Dispose are dropped.
            _itemAdded.OnCompleted();
            _itemDeleted.OnCompleted();
            _keyChanges.OnCompleted();
        }

        private Variant _itemType;
        private IContainerContext _containerContext;
        private readonly IContainerObservableChanges<ContainerKey> _containerFactory;

        private readonly Subject<ContainerKey> _itemAdded = new Subject<ContainerKey>();

        private readonly Subject<ContainerKey> _itemDeleted = new Subject<ContainerKey>();

        private readonly Subject<Tuple<ContainerKey, ContainerKey>> _keyChanges =
            new Subject<Tuple<ContainerKey, ContainerKey>>();

        public IObservable<ContainerKey> ItemsAdded
        {
            get { return _itemAdded; }
        }

        public IObservable<ContainerKey> ItemsDeleted
        {
            get { return _itemDeleted; }
        }

        public IObservable<Tuple<ContainerKey, ContainerKey>> KeyChanges
        {
            get { return _keyChanges; }
        }

        public bool EnableRaisingEvents { get; set; }
    }
}
