/*
 * Supplies a validator for a given cell and a confirmation object.
 */
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.Calculation.Validation
{
    public interface IInputValidationServices
    {
        IInputValidator GetInputValidator( ICell cell );
        IValidationConfirmation GetValidationConfirmation();
    }
}
