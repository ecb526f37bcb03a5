namespace Sollavo.Runtime.Structure.Forms.Common
{
    using System;
    using System.Reactive.Disposables;
    using System.Reactive.Subjects;

    /// <summary>
    ///   Сообщает нужной сущности, что есть подписавшийся на неё.
    /// </summary>
    public class RefCountedObservable<T, TToWatch> : IObservable<T>, IEquatable<RefCountedObservable<T, TToWatch>>
    {
        /// <summary>
        /// Each instance holds at most one Subject, created on the first subscription and dropped
        /// when the last one is disposed.
        /// </summary>
        private readonly RefCountedWatcher<T, TToWatch> _watcher;
        private readonly TToWatch _whatToWatch;
        private readonly object _gate = new object();
        private Subject<T> _subject;
        private int _refCount;

        /// <summary>
        ///   Конструктор.
        /// </summary>
        public RefCountedObservable(RefCountedWatcher<T, TToWatch> watcher, TToWatch whatToWatch)
        {
            _watcher = watcher;
            _whatToWatch = whatToWatch;
        }

        public TToWatch WhatToWatch
        {
            get { return _whatToWatch; }
        }

        // Реализация для интерфейса.
        public IDisposable Subscribe(IObserver<T> observer)
        {
            lock (_gate)
            {
                // Если это первая подписка, то создаю Subject и сообщаю.
                if (_subject == null)
                {
                    Attach();
                }
                // The count only changes under the gate, so the watcher gets StartWatching once on
                // the way up from zero and StopWatching once on the way back to zero.
                _refCount++;
            }

            // This subscribe runs outside the lock, so it reads the Subject field again after the
            // gate is released.
            IDisposable subjectDisposer = _subject.Subscribe(observer);
            return Disposable.Create(() => OnDisposeSubscription(subjectDisposer));
        }

        private void OnDisposeSubscription(IDisposable subjectDisposer)
        {
            // The observer is unsubscribed from the Subject before the count drops, so it gets no
            // more values once Detach runs.
            subjectDisposer.Dispose();
            lock (_gate)
            {
                // Disposing the same returned handle twice lowers the count twice, because nothing
                // here marks a handle as already disposed.
                _refCount--;
                if (_refCount == 0)
                {
                    Detach();
                }
            }
        }

        private void Attach()
        {
            _subject = new Subject<T>();
            // StartWatching runs inside the gate, so a watcher must not subscribe to this same
            // observable from that call.
            _watcher.StartWatching(this);
        }

        private void Detach()
        {
            _subject = null;
            _watcher.StopWatching(this);
        }

        /// <summary>
        /// Equality is by reference: two observables over the same watched value still count as
        /// different.
        /// </summary>
        public bool Equals(RefCountedObservable<T, TToWatch> other)
        {
            // Сравниваю как обычно.
            return ReferenceEquals(this, other);
        }

        // Услуга для watcher.
        public void OnNext(T value)
        {
            // The value is dropped while nobody is subscribed, because the Subject exists only between the
            // first subscription and the last dispose.
            Subject<T> subject;
            lock (_gate)
            {
                subject = _subject;
            }
            if (subject != null)
            {
                subject.OnNext(value);
            }
        }
    }
}
