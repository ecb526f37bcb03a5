/*
 * Gets validators from a function that is called with the cell on every GetInputValidator request.
 * Confirmation is always a fresh DefaultValidationConfirmation, which accepts or rejects purely by
 * the validation's own latest state.
 */
using System;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.Calculation.Validation
{
    /// <summary>
    /// Provides InputValidationServices whose validators come from a factory function, with default confirmation
    /// </summary>
    public class InputValidationServicesViaFuncFactory : IInputValidationServices
    {
        private readonly Func<ICell, IInputValidator> _factory;

        public InputValidationServicesViaFuncFactory( Func<ICell, IInputValidator> factory )
        {
            _factory = factory;
        }

        #region IInputValidationServices Members
        public IInputValidator GetInputValidator( ICell cell )
        {
            return _factory( cell );
        }

        public IValidationConfirmation GetValidationConfirmation()
        {
            return new DefaultValidationConfirmation();
        }
        #endregion

    }
}
