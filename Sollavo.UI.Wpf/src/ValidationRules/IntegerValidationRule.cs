using System.Globalization;
using System.Windows.Controls;

namespace Sollavo.UI.Wpf.ValidationRules
{
    // Represents a rule to validate that a string entry represents an integer value,
    // and potentially in a range of values
    public class IntegerValidationRule : ValidationRule
    {
        // Public Properties

        public IntegerRange ValidRange { get; set; }

        // Internal Methods

        private string GetErrorMessage()
        {
            // The message shows the bounds as entered, so reversed bounds appear reversed in the
            // text.
            return ValidRange != null
                ? $"Please enter a numeric value between {ValidRange.MinimumValue} and {ValidRange.MaximumValue}"
                : "Please enter a numeric value";
        }

        // Override Methods

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            int intValue;

            // Parsing follows the current culture, not the passed culture, and a non-string value
            // always fails.
            if (!int.TryParse(value as string, out intValue))
                return new ValidationResult(false, GetErrorMessage());

            // With no range set, any int is valid.
            if (ValidRange == null || ValidRange.IsInRange(intValue))
                return ValidationResult.ValidResult;

            return new ValidationResult(false, GetErrorMessage());
        }
    }
}
