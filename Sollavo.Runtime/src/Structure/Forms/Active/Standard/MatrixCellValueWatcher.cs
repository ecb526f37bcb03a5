/*
 * Range set that hands out cell-change observables over chosen ranges and keeps a list of each one
 * it creates, so all of them can be completed together. An observable is added to the range set
 * only when it connects, and it removes itself on disconnect.
 */
using System;
using Sollavo.Core.Collections;
using Sollavo.Core.Matrix;
using System.Collections.Generic;

namespace Sollavo.Runtime.Structure.Forms.Active.Standard
{
    public class MatrixCellValueWatcher<TValue> : MatrixRangeSetWithDataList<MatrixCellObservable<TValue>> where TValue : class
    {
        public MatrixCellValueWatcher(Action<MatrixRange> onRangeAdded, Action<MatrixRange> onRangeRemoved)
                                            : base(false, onRangeAdded, onRangeRemoved)
        {
        }

        public MatrixCellValueWatcher()
            : base(false)
        {
          
        }


        private IList<MatrixCellObservable<TValue>> _observables = new List<MatrixCellObservable<TValue>>();

        public IObservable<ICell> GetMatrixCellObservable(IEnumerable<MatrixRange> toWatch)
        {
            var obs = new MatrixCellObservable<TValue>(this, toWatch);
            _observables.Add(obs);
            return obs;
        }

        public void DisconnectAll()
        {
            // Completes every observable handed out so far and clears the list; observables
            // created afterwards are tracked anew.
            foreach (var mco in _observables) mco.OnCompleted();
            _observables.Clear();
        }
    }

}
