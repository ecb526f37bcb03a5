/*
 * A matrix of ICellData around an inner IValueArray, with a cache reset, per-position change
 * notification and a flag for overrides.
 */
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Core.Metadata;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    public interface ICellDataArrayBase : IValueArrayBase, IMatrix<ICellData>, Sollavo.Core.IHasInner<IValueArray>
    {
        bool HasOverrides { get; }

        void ResetCache();
        void NotifyChanged( MatrixPos pos );
    }
}
