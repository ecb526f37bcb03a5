/*
 * Validation rule that fails null, empty or whitespace-only text and any value that is not a
 * string. It reports ErrorMessage, or built-in text when that property is blank.
 */
using System.Globalization;
using System.Windows.Controls;

namespace Sollavo.UI.Wpf.ValidationRules
{
    public class RequiredTextValidationRule : ValidationRule
    {
        // Public Properties

        public string ErrorMessage { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (string.IsNullOrWhiteSpace(value as string))
                return new ValidationResult(false, string.IsNullOrWhiteSpace(ErrorMessage) ? "Entry is required" : ErrorMessage);

            return ValidationResult.ValidResult;
        }
    }
}
