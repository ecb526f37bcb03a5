/*
 * Holds a preference's editable value and raises an event when that value is reset.
 */
using System;

namespace Sollavo.IntelliForms.Infrastructure.Interfaces
{
    public interface IPreferenceViewModel
    {
        object Value { get; set; }
        event EventHandler ValueReset;
    }
}
