/*
 * Accepts input that parses as a Tin and adds its formatted form as both the text and the value.
 */
using Sollavo.Core.Identity;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Validation.Rules
{
    public class SsnRule : ValidationRuleBase
    {
        public override ValidationContext Apply(ValidationContext context)
        {
            var input = context.InputText;

            // clear out back space chars
            input = input.Replace("\b", "");

            Tin parsed;

            // The Ssn parse is used only when its formatted value equals the trimmed input;
            // otherwise the TinType.None parse is tried before an error is added.
            if (Tin.TryParse(input, TinType.Ssn, false, out parsed) && parsed.FormattedValue.Trim() == input.Trim())
            {
                return context.Add(ValidationResult.Create(parsed.FormattedValue, parsed.FormattedValue));
            }

            if (Tin.TryParse(input, TinType.None, false, out parsed))
            {
                return context.Add(ValidationResult.Create(parsed.FormattedValue, parsed.FormattedValue));
            }

            return context.AddError(input, "Unable to parse SSN from input.");
        }
    }
}
