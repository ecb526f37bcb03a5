/*
 * Confirms by returning the state of the context's most recent result, with no prompt.
 */
namespace Sollavo.Runtime.Calculation.Validation
{
    public class DefaultValidationConfirmation : IValidationConfirmation
    {
        public ValidationResultState Confirm( ValidationContext context )
        {
            return context.State;
        }
    }
}
