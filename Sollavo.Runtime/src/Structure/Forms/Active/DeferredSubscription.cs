using System;

namespace Sollavo.Runtime.Structure.Forms.Active
{
  /// <summary>
  /// Allows an observable to be subscribed to (in the sense of providing a single subscription) that can later be created.
  /// </summary>
  public class DeferredSubscription<T> : RefCountSubjectBase<T>
  {
    private IObservable<T> _inner;
    private IDisposable _innerSubscription;

    public DeferredSubscription(IObservable<T> inner = null)
    {
      _inner = inner;
    }

    public IObservable<T> Inner
    {
      set
      {
        // Swapping the source while connected drops the old inner subscription before subscribing
        // to the new one, so two sources never feed the subject at once. Setting null while
        // connected leaves it with no inner subscription.
        _inner = value;

        // ReSharper disable once InvertIf
        if (IsConnected)
        {
          OnDisconnect();

          if (_inner != null)
          {
            _innerSubscription = _inner.Subscribe(OnNext, OnError, OnCompleted);
          }
        }
      }
    }

    /// <summary>
    /// Subscribes only when a source is present; with no source the subject stays connected but
    /// emits nothing until Inner is set.
    /// </summary>
    protected override void OnConnect()
    {
      if (_inner != null)
      {
        _innerSubscription = _inner.Subscribe(OnNext, OnError, OnCompleted);
      }
    }

    /// <summary>
    /// Nulls the field after disposing, so repeated disconnects and a later reconnect never dispose
    /// the same subscription twice.
    /// </summary>
    protected override void OnDisconnect()
    {
      if (_innerSubscription != null)
      {
        _innerSubscription.Dispose();
        _innerSubscription = null;
      }
    }
  }
}
