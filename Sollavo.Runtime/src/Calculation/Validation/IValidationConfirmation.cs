/*
 * Decides the ValidationResultState for a validation context.
 */
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Validation
{
    public interface IValidationConfirmation
    {
        ValidationResultState Confirm( ValidationContext context );
    }
}
