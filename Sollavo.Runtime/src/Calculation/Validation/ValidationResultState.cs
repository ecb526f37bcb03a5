/*
 * Validation state: initial, invalid or valid.
 */
namespace Sollavo.Runtime.Calculation.Validation
{
    public enum ValidationResultState
    {
        InitialValue,

        Invalid,
        
        Valid
    }
}
