/*
 * Observable stream of changed cells for a fixed set of matrix ranges. On connect it registers
 * itself with its watcher once per range, and on disconnect it removes itself. The watcher pushes
 * changes in through NotifyCellChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Matrix;
using System.Reactive.Subjects;

namespace Sollavo.Runtime.Structure.Forms.Active.Standard
{
    public class MatrixCellObservable<TValue> : RefCountSubjectBase<ICell>, IEquatable<MatrixCellObservable<TValue>> where TValue : class

    {
        private readonly MatrixCellValueWatcher<TValue> _watcher;
        private readonly IEnumerable<MatrixRange> _ranges;


        public MatrixCellObservable(MatrixCellValueWatcher<TValue> watcher, IEnumerable<MatrixRange> ranges)
        {
            _watcher = watcher;
            // The ranges are copied into a new list, so the set registered on connect stays the
            // same if the caller's sequence changes.
            _ranges = ranges.ToList();
        }

        protected override void OnConnect()
        {
            foreach (var range in _ranges)
            {
                _watcher.Add(range, this);
            }

        }

        protected override void OnDisconnect()
        {
            _watcher.Remove(this);
        }

        #region Implementation of IEquatable<MatrixCellObservable<TValue>>

        public bool Equals(MatrixCellObservable<TValue> other)
        {
            // Equality is identity: two observables over the same ranges are never equal.
            return ReferenceEquals(this, other);
        }

        #endregion

        public void NotifyCellChanged(ICell cell)
        {
            OnNext(cell);
        }
    }
}
