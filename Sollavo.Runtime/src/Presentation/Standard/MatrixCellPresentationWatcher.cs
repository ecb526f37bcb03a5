/*
 * Lets subscribers observe changes to cells within chosen matrix ranges. Each observable registers
 * all its ranges with the shared watcher when it first gets a subscriber and removes its entries
 * on disconnect, as driven by the reference counting in RefCountSubjectBase. NotifyCellChanged
 * pushes a changed cell to the current subscribers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Structure.Forms.Active;

namespace Sollavo.Runtime.Presentation.Standard
{
    public class MatrixCellPresentationWatcher : MatrixRangeSetWithDataList<MatrixCellPresentationObservable>
    {
        public MatrixCellPresentationWatcher(Action<MatrixRange> onRangeAdded, Action<MatrixRange> onRangeRemoved)
            : base(false, onRangeAdded, onRangeRemoved)
        {}

        /// <summary>
        /// This overload passes no range-added or range-removed callbacks.
        /// </summary>
        public MatrixCellPresentationWatcher():base(false)
        {}

        public IObservable<IMatrixCellPresentation> GetMatrixCellPresentationObservable(IEnumerable<MatrixRange> toWatch)
        {
            // Creating the observable does not register anything; ranges are added only when it
            // connects.
            return new MatrixCellPresentationObservable(this, toWatch);
        }
    }

    public class MatrixCellPresentationObservable : RefCountSubjectBase<IMatrixCellPresentation>
    {
        public MatrixCellPresentationObservable(MatrixCellPresentationWatcher watcher,
                                                IEnumerable<MatrixRange> ranges)
        {
            _watcher = watcher;
            // The ranges are read into a list once, so each reconnect registers the same ranges.
            _ranges = ranges.ToList();
        }

        protected override void OnConnect()
        {
            foreach (var r in _ranges)
                _watcher.Add(r, this);
        }

        protected override void OnDisconnect()
        {
            // Removes the entries registered for this observable in one call rather than range by
            // range.
            _watcher.Remove(this);
        }

        private readonly MatrixCellPresentationWatcher _watcher;
        private readonly IEnumerable<MatrixRange> _ranges;

        public void NotifyCellChanged(IMatrixCellPresentation cell)
        {
            OnNext(cell);                   
        }
    }
}
