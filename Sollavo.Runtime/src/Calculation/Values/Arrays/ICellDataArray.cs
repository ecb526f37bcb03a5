/*
 * A cell data array that can set an entered value at a position, with a settable indirect
 * reference to an array.
 */
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Core.Metadata;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    public interface ICellDataArray : ICellDataArrayBase
    {
        IValueArrayIndirectReference IndirectReference { get; set; }
        void SetEnteredValue( MatrixPos pos, Variant value );
    }
}
