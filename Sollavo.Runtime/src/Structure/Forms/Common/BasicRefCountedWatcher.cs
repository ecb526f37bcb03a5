/*
 * Keeps a list of observables and passes each OnNext value to every one of them, in the order they
 * were added. HasObservers is recomputed after each add or remove, and OnNext returns early when
 * it is false.
 */
namespace Sollavo.Runtime.Structure.Forms.Common
{
  using System.Collections.Generic;

public class BasicRefCountedWatcher<T, TToWatch> : RefCountedWatcher<T, TToWatch>
{
  private readonly List<RefCountedObservable<T, TToWatch>> _observables = new List<RefCountedObservable<T, TToWatch>>();

  public bool HasObservers { get; private set; }

  public override void StartWatching( RefCountedObservable<T, TToWatch> observable )
  {
    // Duplicates are kept, so an observable added twice gets each value twice, and one
    // StopWatching call removes only one of its entries.
    _observables.Add(observable);

    HasObservers = _observables.Count > 0;
  }

  public override void StopWatching( RefCountedObservable<T, TToWatch> observable )
  {
    _observables.Remove(observable);
    HasObservers = _observables.Count > 0;
  }

  public override void OnNext( T value )
  {
    if ( !HasObservers )
      return;

    foreach ( var observable in _observables )
    {
      observable.OnNext(value);
    }
  }
}
}
