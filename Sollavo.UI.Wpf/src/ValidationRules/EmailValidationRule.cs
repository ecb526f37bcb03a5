/*
 * WPF validation rule for an email field. Empty input fails with the missing message. Input that
 * MailAddress rejects, or that has no usable dot after the '@', fails with the invalid message.
 * Each message falls back to built-in text when its property is blank.
 */
using System.Globalization;
using System.Net.Mail;
using System.Windows.Controls;

namespace Sollavo.UI.Wpf.ValidationRules
{
    public class EmailValidationRule : ValidationRule
    {
        public string MissingMessage { get; set; }
        public string InvalidMessage { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var stringValue = value as string;

            if (string.IsNullOrEmpty(stringValue))
                return new ValidationResult(false, string.IsNullOrWhiteSpace(MissingMessage) ? "Email is required" : MissingMessage);

            if (!ValidateEmail(stringValue))
                return new ValidationResult(false, string.IsNullOrWhiteSpace(InvalidMessage) ? "Please enter valid email" : InvalidMessage);

            return ValidationResult.ValidResult;
        }

        private static bool ValidateEmail(string email)
        {
            // Any exception from parsing counts as invalid.
            try { new MailAddress(email); }
            catch { return false; }

            var atIndex = email.IndexOf('@');

            // '@' not found, or index 0
            if (atIndex < 1)
                return false;

            var dotIndex = email.IndexOf('.', atIndex);

            // '.' not found after '@' plus at least one character, or '.' ends string
            return dotIndex > atIndex + 1 && dotIndex != email.Length - 1;
        }
    }
}
