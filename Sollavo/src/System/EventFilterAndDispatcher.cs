namespace System
{
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Reactive.Disposables;
    using global::System.Reactive.Linq;
    using global::System.Reactive.Subjects;

    /// <summary>
    /// Dispatches events to observers that watch the ids of those events.
    /// </summary>
    /// <typeparam name="TValue">Event value type.</typeparam>
    /// <typeparam name="TId">Id type.</typeparam>
    public class EventFilterAndDispatcher<TValue, TId>
    {
        /// <summary>
        /// Gets the id of an event value.
        /// </summary>
        private readonly Func<TValue, TId> _getId;

        /// <summary>
        /// Stream of all dispatched events.
        /// </summary>
        private readonly Subject<TValue> _eventObservable = new Subject<TValue>();

        /// <summary>
        /// The ids currently observed, with their reference counts.
        /// </summary>
        private readonly IDictionary<TId, RefCountDisposable> _monitoredIds = new Dictionary<TId, RefCountDisposable>();

        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        /// <param name="getId">Gets the id of an event value.</param>
        public EventFilterAndDispatcher(Func<TValue, TId> getId)
        {
            _getId = getId;
        }

        /// <summary>
        /// Gets the ids that are currently observed.
        /// </summary>
        public IEnumerable<TId> MonitoredItemIds
        {
            get
            {
                // A snapshot copy, so callers can enumerate it while ids are added or removed.
                return _monitoredIds.Keys.ToList();
            }
        }

        /// <summary>
        /// Called when the last observer of an id goes away.
        /// </summary>
        /// <param name="id">The id no longer observed.</param>
        protected virtual void CleanupObservation(TId id)
        {
            // Reached through the id's RefCountDisposable once the primary handle and every
            // dependent handle have been disposed. The next observer of this id then starts a
            // fresh counter.
            _monitoredIds.Remove(id);
        }

        /// <summary>
        /// Called for each id an observer starts watching.
        /// </summary>
        /// <param name="id">The observed id.</param>
        protected virtual void SetupObservation(TId id)
        {
        }

        /// <summary>
        /// Creates the reference counted cleanup of an id.
        /// </summary>
        /// <param name="id">The observed id.</param>
        /// <returns>Reference counted disposable.</returns>
        private RefCountDisposable GetCleanupDiposable(TId id)
        {
            return new RefCountDisposable(Disposable.Create(() => CleanupObservation(id)));
        }

        /// <summary>
        /// Starts observing the events of the given ids.
        /// </summary>
        /// <param name="idValues">The ids to observe.</param>
        /// <returns>Observable of the matching events.</returns>
        public IObservable<TValue> StartObserving(IEnumerable<TId> idValues)
        {
            // The setup runs once per subscription. Each subscriber gets its own id set and its
            // own references, even for ids that are already monitored.
            return Observable.Create<TValue>(o =>
            {
                var idsForThisObservation = new HashSet<TId>();
                // ToList forces the Do/Select chain to run immediately, so SetupObservation and
                // the reference taking happen at subscribe time. A duplicate id takes a second
                // reference, and that reference is released on dispose with the others.
                var disposables = idValues
                    .Do(id => idsForThisObservation.Add(id))
                    .Do(id => SetupObservation(id))
                    .Select(id => _monitoredIds.GetOrAdd(id, () => GetCleanupDiposable(id)))
                    .Select(rcd =>
                    {
                        // A dependent handle is taken before the primary is disposed, so the count
                        // never drops to zero in between. Disposing the primary again for a later
                        // subscriber is a no-op, and cleanup runs when the last subscriber's
                        // handle goes.
                        var disposable = rcd.GetDisposable();
                        rcd.Dispose();
                        return disposable;
                    })
                    .ToList();

                // The shared subject carries events for every monitored id, so each subscriber
                // filters by its own id set.
                var subscription = _eventObservable
                    .Where(value => idsForThisObservation.Contains(_getId(value)))
                    .Subscribe(o);

                // Disposing the composite ends the subscription and releases this subscriber's
                // reference on each id.
                var composite = new CompositeDisposable(subscription);
                disposables.ForEach(composite.Add);
                return composite;
            });
        }

        /// <summary>
        /// Dispatches an event if its id is observed.
        /// </summary>
        /// <param name="value">The event value.</param>
        public void OnNextEvent(TValue value)
        {
            // Events for ids that no observer watches are dropped before they reach the subject.
            if (!_monitoredIds.ContainsKey(_getId(value)))
            {
                return;
            }

            _eventObservable.OnNext(value);
        }
    }
}
