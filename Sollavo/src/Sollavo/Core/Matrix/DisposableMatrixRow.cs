/*
 * A matrix row whose cells hold disposable resources. It treats any non-null slot as a present
 * cell and disposes the cells it still holds when the row is disposed. It follows the standard
 * dispose pattern: the finalizer path skips the cells, because other managed objects may already
 * have been finalized.
 */
using System;

namespace Sollavo.Core.Matrix
{
    public class DisposableMatrixRow<TSheet, TCell> : MatrixRow<TSheet, TCell>, IDisposable where TCell : class, IDisposable
    {
        private bool _disposed;

        ~DisposableMatrixRow()
        {
            Dispose(false);
        }

        public DisposableMatrixRow(TSheet sheet, Func<IMatrixRowContext<TSheet>, int, TCell> cellFactory, int rowNumber)
            : base(sheet, cellFactory, NotNullPredicate, rowNumber)
        {
        }

        /// <summary>
        /// Passed to the base class as its presence test, so a null array slot counts as an empty
        /// cell.
        /// </summary>
        private static bool NotNullPredicate(TCell cell)
        {
            // ReSharper disable once CompareNonConstrainedGenericWithNull
            return cell != null;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // Only cells still in the array at disposal are disposed. Cells dropped
                    // earlier by ClearCells, DeleteCol or an overwrite through SetCellAtPosition
                    // are not.
                    foreach (var cell in _cells)
                    {
                        // ReSharper disable once CompareNonConstrainedGenericWithNull
                        if (cell != null)
                            cell.Dispose();
                    }
                }

                // Note disposing has been done.
                _disposed = true;
            }
        }

        


        public void Dispose()
        {
            // Do not change this code.  Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            // Once explicit disposal has run, suppressing finalization stops the finalizer from
            // running later.
            GC.SuppressFinalize(this);
            
        }


    }
}
