/*
 * Holds a cell data array behind a settable property.
 */
namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    public class IndirectArrayRef : IValueArrayIndirectReference
    {
        public ICellDataArray Array { get; set; }
    }
}
