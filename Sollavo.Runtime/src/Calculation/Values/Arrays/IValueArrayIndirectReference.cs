/*
 * Holder whose target cell data array can be read or replaced.
 */
using System;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    public interface IValueArrayIndirectReference
    {
        ICellDataArray Array { get; set; }
    }
}
