/*
 * An element with metadata whose value may be entered, calculated or overridden. ClearOverride
 * removes an override, and only Value and CalculatedValue are settable.
 */
using Sollavo.Core.Metadata;

namespace Sollavo.Runtime.Calculation.Values
{
    public interface IRuntimeElement : IHasMetadata
    {
        RuntimeValue EnteredValue { get; }
        RuntimeValue CalculatedValue { get; set; }
        RuntimeValue Value { get; set; }
        bool IsOverridden { get; }
        bool IsCalculated { get; }
        bool HasStaticValue { get; }
        void ClearOverride();
    }
}
