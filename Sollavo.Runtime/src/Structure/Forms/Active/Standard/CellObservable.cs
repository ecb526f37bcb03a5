/*
 * Keeps a set of watched cell and global-name ids and publishes changes to those cells through one
 * observable. StartWatching adds ids and then either rebuilds the merged source in ResetWatches
 * or, when the set matches the one saved by the last StopWatchingAll, puts back the observable
 * built for that set. ResetWatches groups sheet-cell ids by their parent sheet and observes their
 * positions, and it follows each global name to the single cell it resolves to. Subscribers always
 * attach to _subject, and each change to the watch set only replaces its Inner.
 */
namespace Sollavo.Runtime.Structure.Forms.Active.Standard
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reactive.Linq;

    using Sollavo.Core.Diagnostics;
    using Sollavo.Core.Matrix;
    using Sollavo.Runtime.Structure.Forms.Common;
    using Sollavo.Runtime.UniformIds;

    public class CellObservable : ICellObservable<ICell>
    {
        private static readonly ILog Log = LogFactory.Create(LogTypes.Runtime);

        private readonly Formset _formset;

        private readonly DeferredSubscription<ICell> _subject;

        /// <summary>
        /// Current watch set. Ordering and equality come from UniformId.FastComparer, so adding an
        /// id that is already present has no effect.
        /// </summary>
        private readonly SortedSet<IUniformId> _watched = new SortedSet<IUniformId>(UniformId.FastComparer);

        /// <summary>
        /// Snapshot saved by StopWatchingAll. The next StartWatching that begins from an empty
        /// watch set compares against it once and then clears it.
        /// </summary>
        private readonly SortedSet<IUniformId> _prevWatched = new SortedSet<IUniformId>(UniformId.FastComparer);

        /// <summary>
        /// Merged observable recorded by ResetWatches while no snapshot was pending. It is put back
        /// when the same set is watched again.
        /// </summary>
        private IObservable<ICell> _prevInner;

        public CellObservable(Formset formset)
        {
            _formset = formset;
            // The subject is created with null; Inner is assigned later, by ResetWatches or by the
            // reuse path in StartWatching.
            _subject = new DeferredSubscription<ICell>(null);
        }

        public IDisposable Subscribe(IObserver<ICell> observer)
        {
            return this._subject.Subscribe(observer);
        }

        public void StartWatching(IEnumerable<IUniformId> ids)
        {
            var reset = true;

            // Captured before the add because reuse only applies when watching resumes from
            // nothing.
            var wasEmpty = this._watched.IsEmpty();
            this._watched.AddRange(ids);

            // reuse the old observable.
            if (wasEmpty && this._prevWatched.Any())
            {
                // Example: StopWatchingAll with {A,B} saves {A,B}; StartWatching({B,A}) gives an
                // equal set, so _prevInner is put back with no rebuild. StartWatching({A})
                // differs, so the watches are rebuilt.
                var equal = this._prevWatched.SetEquals(this._watched);
                // Cleared whether or not the sets match, so a snapshot is used at most once, and
                // ResetWatches below will record its result as the new _prevInner.
                this._prevWatched.Clear();

                // identical sets
                if (equal)
                {
                    this._subject.Inner = this._prevInner;
                    reset = false;
                }
            }

            // watching has changed.
            if (reset)
            {
                this.ResetWatches();
            }
        }

        private void ResetWatches()
        {
            var observables = new List<IObservable<ICell>>();
            // Ids are grouped by axis; only the Sheet and GlobalName axes are handled.
            var groups = this._watched.GroupBy(id => id.Segment.Axis);
            foreach (var group in groups)
            {
                var axisId = group.Key.AxisId;
                switch ((FormsetDomainAxes)axisId)
                {
                    case FormsetDomainAxes.Sheet:
                        // Cells are grouped by their parent id, so each sheet gets one
                        // ObserveMatrixCellValues call, with every position as a one-cell range.
                        foreach (var subGroup in group.GroupBy(c => c.Parent))
                        {
                            var sheetId = subGroup.Key;
                            var ids = subGroup.ToList();
                            // When the parent id does not resolve to a sheet, the cells are
                            // logged and skipped.
                            var sheet = _formset.ResolveId(sheetId) as ISheet;
                            if (sheet != null)
                            {
                                observables.Add(sheet.ObserveMatrixCellValues(ids.Select(c => c.Segment.GetValue<MatrixPos>().AsRange()))
                                              .Cast<ICell>());
                                continue;
                            }

                            Log.Error($"ResetWatches: Unable to resolve sheet: {sheetId.ToCanonicalString()}");
                        }

                        break;

                    case FormsetDomainAxes.GlobalName:
                        foreach (var id in group)
                        {
                            // A name is followed to the cell its IndirectReference resolves to at
                            // this moment. If the name is later pointed elsewhere, the old cell
                            // stays observed until ResetWatches runs again.
                            if (_formset.ResolveId(id) is INamedReference nr)
                            {
                                if (_formset.TryResolveToCell(nr.IndirectReference, out var cell))
                                {
                                    observables.Add(cell.Parent.ObserveMatrixCellValues(new[] { cell.Position.AsRange() }));
                                }
                                else
                                {
                                    Log.Error($"ResetWatches: Unable to resolve named reference to cell: {id.ToCanonicalString()}");
                                }
                            }
                            else
                            {
                                Log.Error($"ResetWatches: Unable to resolve named reference: {id.ToCanonicalString()}");
                            }
                        }
                        break;

                    default:
                        // Any other axis, such as NamedCell ids, throws here and aborts the whole
                        // rebuild.
                        throw new NotImplementedException();
                }
            }

            // When nothing resolved, Inner becomes null rather than an empty merge.
            var obs = observables.Any() ? observables.Merge() : null;
            this._subject.Inner = obs;
            // Only recorded while no snapshot is pending. A StopWatching after StopWatchingAll
            // therefore keeps the observable that matches the saved set.
            if (this._prevWatched.IsEmpty())
            {
                this._prevInner = obs;
            }
        }

        /// <summary>
        /// Always rebuilds, even when none of the ids were being watched.
        /// </summary>
        public void StopWatching(IEnumerable<IUniformId> ids)
        {
            foreach (var id in ids)
            {
                this._watched.Remove(id);
            }

            this.ResetWatches();
        }

        public IEnumerable<IUniformId> Watched => this._watched;

        /// <summary>
        /// Saves the current set and detaches the source without building anything; _prevInner
        /// still holds the observable that can be reinstated.
        /// </summary>
        public void StopWatchingAll()
        {
            this._prevWatched.Clear();
            this._prevWatched.AddRange(this._watched);
            this._watched.Clear();
            this._subject.Inner = null;
        }
    }
}
