/*
 * Mutable struct pairing a row or column id with its number and size; DebuggerDisplay shows all
 * three.
 */
using System.Diagnostics;

namespace Sollavo.Core.Layout
{
    [DebuggerDisplay("RowColDimension(Number:{RowColNumber} Id:{Id} Size:{Size})")]
    public struct RowColDimension
    {
        public RowColId Id;
        public int RowColNumber;
        public Dimension Size;
    }
}
