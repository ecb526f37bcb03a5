/*
 * Gives a matrix row a Guid identity. A new random Guid is assigned at construction, and ChangeKey
 * replaces it in place, so the id stays stable only until a key change.
 */
using System;
using Sollavo.Core.Collections;

namespace Sollavo.Core.Matrix
{
    public class MatrixRowWithId<TMatrix, TCell> : MatrixRow<TMatrix, TCell>, IIdentifiable<Guid>, ISupportsKeyChange<Guid>
    {
        private Guid _id;

        public MatrixRowWithId(TMatrix matrix, Func<IMatrixRowContext<TMatrix>, int, TCell> cellFactory, Func<TCell, bool> notNullPredicate, int rowNumber) : base(matrix, cellFactory, notNullPredicate, rowNumber)
        {
            _id = Guid.NewGuid();
        }

        public Guid Id
        {
            get { return _id; }
        }

        public void ChangeKey(Guid newKey)
        {
            _id = newKey;
        }
    }
}
