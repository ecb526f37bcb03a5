/*
 * Calculator operations with explicit values from 0 to 19, covering arithmetic, unary functions,
 * clearing, memory commands, backspace, and inserting or capturing the result.
 */
using Sollavo.UI.Wpf;

namespace Sollavo.Taxes.UI.Calculator
{
    /// <summary>Enumeration of calculator operations.</summary>
    public enum Operation
    {
        None = 0,
        Divide = 1,
        Multiply = 2,
        Subtract = 3,
        Add = 4,
        Percent = 5,
        Sqrt = 6,
        OneOver = 7,
        Negate = 8,
        Equal = 9,
        Clear = 10,
        ClearEntry = 11,
        MemClear = 12,
        MemStore = 13,
        MemRecall = 14,
        MemAdd = 15,
        MemSubtract = 16,
        Backspace = 17,
        InsertResult = 18,
        CaptureResult = 19,
    }
}
