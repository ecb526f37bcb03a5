/*
 * Wraps a Reactive Extensions Subject so that work starts when the first observer subscribes and
 * stops when the last subscription is disposed. Subscribe counts observers under a lock, and the
 * first one creates the inner subject and calls OnConnect. Disposing a subscription lowers the
 * count; at zero it calls OnDisconnect and drops the subject, so a later subscriber gets a fresh
 * one. RefCountSubject supplies the two hooks as delegates.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Subjects;

namespace Sollavo.Runtime.Structure.Forms.Active
{
    public class RefCountSubject<T> : RefCountSubjectBase<T>
    {
        private readonly Action _onConnect;
        private readonly Action _onDisconnect;

        public RefCountSubject(Action onConnect, Action onDisconnect)
        {
            _onConnect = onConnect;
            _onDisconnect = onDisconnect;
        }

        protected override void OnConnect()
        {
            _onConnect();
        }

        protected override void OnDisconnect()
        {
            _onDisconnect();
        }
    }

    public abstract class RefCountSubjectBase<T> : ISubject<T>
    {
        private readonly object _gate = new object();
        private Subject<T> _subject;
        private int _refCount;

        protected abstract void OnConnect();
        protected abstract void OnDisconnect();

        public bool IsConnected => _refCount > 0;

        public IDisposable Subscribe(IObserver<T> observer)
        {
            lock (_gate)
            {
                if (_subject == null)
                {
                    _subject = new Subject<T>();
                    OnConnect();
                }
                _refCount++;
            }

            var subjectDisposer = _subject.Subscribe(observer);

            // Disposable.Create runs its action at most once, so disposing the same subscription
            // twice lowers the count only once.
            return Disposable.Create(() => OnDisposeSubscription(subjectDisposer));
        }

        private void OnDisposeSubscription(IDisposable subjectDisposer)
        {
            subjectDisposer.Dispose();
            lock (_gate)
            {
                _refCount--;
                if (_refCount == 0)
                {
                    OnDisconnect();
                    // Clearing the subject means later pushes are dropped until someone subscribes
                    // again, and the next subscriber triggers OnConnect anew.
                    _subject = null;
                }
            }
        }

        public void OnNext(T value)
        {
            // With no subscribers the subject is null, and the value is discarded.
            _subject?.OnNext(value);
        }

        public void OnError(Exception error)
        {
            _subject?.OnError(error);
        }

        public void OnCompleted()
        {
            _subject?.OnCompleted();
        }
    }
}
