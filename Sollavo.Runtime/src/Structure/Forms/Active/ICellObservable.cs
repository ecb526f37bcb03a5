using System;
using System.Collections.Generic;
using Sollavo.Core;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms.Active
{
  ///<summary>
  ///Observable observing cells. Same as IObservable<T> but with ability to add
  ///to the list of what is being observed (from existing subscription) 
  ///</summary>
  ///<typeparam name="TCell">cell</typeparam>
  public interface ICellObservable<out TCell> : IObservable<TCell>
  {
    /// <summary>
    /// Start watching changes for cells in the provided iterable.
    /// </summary>
    void StartWatching(IEnumerable<IUniformId> ids);

    /// <summary>
    /// Stop watching changes for cells in the provided iterable.
    /// </summary>
    void StopWatching(IEnumerable<IUniformId> ids);

    /// <summary>
    /// Gets iterable over cells being watched
    /// </summary>
    IEnumerable<IUniformId> Watched { get; }

    /// <summary>
    /// Stop watching all cells.
    /// </summary>
    void StopWatchingAll();
  }
}
