/*
 * Parses a decimal, rounds it to an int with midpoints away from zero, and rejects values outside
 * the int range.
 */
using System;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Validation.Rules
{
    public class RoundedIntegerRule : ValidationRuleBase
    {
        public override ValidationContext Apply(ValidationContext context)
        {
            var input = context.InputText;

            // A lone minus sign is accepted as 0, keeping "-" as its text.
            if (input.Length == 1 && input[0] == '-')
            {
                return context.Add(ValidationResult.Create(input, 0));
            }

            decimal decimalResult;
            if (decimal.TryParse(input, out decimalResult))
            {
                // Midpoints round away from zero, so 2.5 gives 3 and -2.5 gives -3; values outside
                // the int range are reported as errors.
                var rounded = Math.Round(decimalResult, MidpointRounding.AwayFromZero);
                // The range is checked on the decimal before the cast, so 2147483647.6, which
                // rounds to 2147483648, is reported as an error and never cast.
                if (rounded < int.MinValue || rounded > int.MaxValue)
                {
                    return context.Add(ValidationResult.CreateError(input, "Value is outside the integer range."));
                }

                var result = (int)rounded;
                // The text is the rounded integer, so input 2.5 is shown as 3.
                return context.Add(ValidationResult.Create(result.ToString(), result));
            }

            return context.Add(ValidationResult.CreateError(input, "Unable to parse decimal value from input."));
        }
    }
}
