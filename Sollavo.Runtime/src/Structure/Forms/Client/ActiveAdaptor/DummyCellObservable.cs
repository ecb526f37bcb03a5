namespace Sollavo.Runtime.Structure.Forms.Client.ActiveAdaptor
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reactive;
    using System.Reactive.Subjects;
    using Sollavo.Runtime.UniformIds;
    using Sollavo.Runtime.Structure.Forms.Active;

    /// <summary>
    /// A simple implementation of <see cref="ICellObservable{TCell}"/>.
    /// </summary>
    /// <typeparam name="TCell">
    /// The type of the cell.
    /// </typeparam>
    /// <seealso cref="Sollavo.Runtime.Structure.Forms.Active.ICellObservable{TCell}" />
    public class DummyCellObservable<TCell> : ICellObservable<TCell>
    {

        /// <summary>
        /// Push-only subject with no replay, so subscribers only see cells published after they
        /// subscribe. Nothing in this class publishes to it.
        /// </summary>
        readonly Subject<TCell> _subject = new Subject<TCell>();

        public IDisposable Subscribe(IObserver<TCell> observer)
        {
            return _subject.Subscribe(observer);
        }

        /// <summary>
        /// Start watching the cells identified by a set of identifiable keys.
        /// </summary>
        public void StartWatching(IEnumerable<IUniformId> ids)
        {
            // do nothing
        }

        /// <summary>
        /// Stop watching the cells corresponding to a set of <paramref name="ids"/>.
        /// </summary>
        public void StopWatching(IEnumerable<IUniformId> ids)
        {
            // do nothing
        }

        /// <summary>
        /// Gets a list of the cells being watched.
        /// </summary>
        public IEnumerable<IUniformId> Watched
        {
            // Always empty, because the watch methods keep no state.
            get { return Enumerable.Empty<IUniformId>(); }
        }

        /// <summary>
        /// Stops watching all cells.
        /// </summary>
        public void StopWatchingAll()
        {
            // do nothing
        }
    }
}
