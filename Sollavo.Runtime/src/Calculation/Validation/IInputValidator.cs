/*
 * Validates text typed into a cell. ValidateInput returns success and gives a RuntimeValue through
 * out, while ValidateFinalInput returns a ValidationContext. ProcessInput can rewrite the cell
 * text and selection through its ref parameters.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Validation
{
    public interface IInputValidator
    {
        ValidationContext ValidateFinalInput( string text );
        ValidationContext ValidateFinalInput( string text, RuntimeValue value );
        bool ValidateInput( string text, out RuntimeValue value );
        bool ValidateInput( string text, IValidationConfirmation confirmation, out RuntimeValue value );
        bool ProcessInput( string inputText, ref string cellText, ref int selectionStart, ref int selectionLength );
    }
}
