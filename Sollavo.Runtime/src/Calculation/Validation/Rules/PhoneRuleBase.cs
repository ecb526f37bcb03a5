/*
 * Shared phone formatting: the input must be exactly 10 or 7 digits. It is split into groups of 3,
 * 3 and 4 digits, or 3 and 4, and then reassembled with the prefix and separators each subclass
 * passes to ValidationSub.
 */
using System.Text;
using System.Text.RegularExpressions;
using Sollavo.Core;

namespace Sollavo.Runtime.Calculation.Validation.Rules
{
    public abstract class PhoneRuleBase : ValidationRuleBase
    {
        /// <summary>
        /// Anchored at both ends, so spaces, dashes or extra digits make the match fail. In .NET,
        /// \d also matches non-ASCII decimal digits.
        /// </summary>
        private static readonly Regex Phone10 = new Regex("^\\d{10}$", RegexOptions.None, Constants.RegexTimeout);   // "^\d{10}$"
        private static readonly Regex Phone7 = new Regex("^\\d{7}$", RegexOptions.None, Constants.RegexTimeout);    // "^\d{7}$"

        protected bool TryParsePhoneNumber(string input, out string first, out string second, out string third)
        {
            first = "";
            second = "";
            third = "";

            if (Phone10.IsMatch(input))
            {
                first = input.Substring(0, 3);
                second = input.Substring(3, 3);
                third = input.Substring(6, 4);
                return true;
            }

            // Seven digits leave first empty, and ValidationSub uses that to omit the prefix and
            // the first separator.
            if (Phone7.IsMatch(input))
            {
                second = input.Substring(0, 3);
                third = input.Substring(3, 4);
                return true;
            }

            first = "";
            second = "";
            third = "";
            return false;
        }

        /// <summary>
        /// Input that is not exactly 10 or 7 digits returns the context unchanged, with neither a
        /// result nor an error added. Valid input is added with its raw text first and the
        /// formatted string second, so 5551234567 with "(", ") " and "-" gives (555) 123-4567.
        /// </summary>
        protected ValidationContext ValidationSub(ValidationContext context, string prefix, string firstInterval, string secondInterval)
        {
            // The actual raw phone number.
            var input = context.InputText;

            // We'll format it to the desired format.
            string first;
            string second;
            string third;
            var valid = TryParsePhoneNumber(input, out first, out second, out third);
            if (valid)
            {
                var desiredValue = new StringBuilder();

                if (first.Length > 0) { desiredValue.Append(prefix).Append(first).Append(firstInterval); }
                desiredValue.Append(second).Append(secondInterval).Append(third);

                return context.Add(ValidationResult.Create(input, desiredValue.ToString()));
            }

            return context;
        }
    }
}
