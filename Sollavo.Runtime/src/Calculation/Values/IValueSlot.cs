/*
 * Holds entered, calculated, static and current values; every one except EnteredValue can be set.
 */
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Values
{
    public interface IValueSlot
    {
        Variant EnteredValue { get; }
        Variant CalculatedValue { get; set; }
        Variant StaticValue { get; set; }
        Variant Value { get; set; }
    }
}
