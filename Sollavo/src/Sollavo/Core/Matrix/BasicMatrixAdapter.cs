/*
 * Turns an ICanAdaptToValueMatrix source into a full matrix by passing range, lookup, creation and
 * clearing straight to it. MatrixAdapterBase supplies enumeration and range clearing, which visit
 * every cell of a range through these members.
 */
using System;

namespace Sollavo.Core.Matrix
{
    public class BasicMatrixAdapter<T> : MatrixAdapterBase<T> where T : class
    {
        private readonly ICanAdaptToValueMatrix<T> _inner;

        public BasicMatrixAdapter(ICanAdaptToValueMatrix<T> inner)
        {
            _inner = inner;
        }

        public override MatrixRange Range
        {
            get { return _inner.MatrixRange; }
        }

        public override T GetItem(MatrixPos position)
        {
            return _inner.GetItem(position);
        }

        public override T GetOrCreateItem(MatrixPos position, out bool created)
        {
            return _inner.GetOrCreateItem(position, out created);
        }

        /// <summary>
        /// ClearRange in the base calls this once for each cell of the range.
        /// </summary>
        protected override void ClearItem(MatrixPos position)
        {
            _inner.ClearItem(position);
        }

        public override void Clear()
        {
            _inner.ClearAllItems();
        }
        
    }
}
