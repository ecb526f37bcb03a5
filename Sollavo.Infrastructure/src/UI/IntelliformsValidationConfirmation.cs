using Sollavo.UI.Wpf.UI;
using Sollavo.Runtime.Calculation.Validation;

namespace Sollavo.Infrastructure.UI
{
    public class IntelliformsValidationConfirmation : IValidationConfirmation
    {
        private readonly ShouldDisplayValidationErrors _showValidationErrors;

        /// <summary>
        /// A null predicate means the dialog is always shown.
        /// </summary>
        public IntelliformsValidationConfirmation(ShouldDisplayValidationErrors showValidationErrors = null)
        {
            _showValidationErrors = showValidationErrors ?? (()=>true);
        }

        /// <summary>
        /// Invalid (back to editing) is returned only when the dialog closes with true. A false or empty result, or a
        /// suppressed dialog, gives Valid: the input is kept as entered.
        /// </summary>
        public ValidationResultState Confirm(ValidationContext context)
        {
            if (_showValidationErrors())
            {
                var vm = new ValidationFailedViewModel(context.Message);
                var dialog = new ValidationFailedDialog(vm);

                var result = dialog.ShowDialog();
                if (result.HasValue && result.Value)
                {
                    return ValidationResultState.Invalid;
                }
            }

            return ValidationResultState.Valid;
        }
    }
}
