/*
 * Parses a double and rounds it to a fixed number of decimal places, with midpoints away from
 * zero.
 */
using System;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Validation.Rules
{
    public class RoundedNumberRule : ValidationRuleBase
    {
        private readonly int _places;

        /// <summary>
        /// Places must lie between 0 and 15, or Math.Round throws.
        /// </summary>
        public RoundedNumberRule(int places = 0)
        {
            _places = places;
        }

        public override ValidationContext Apply(ValidationContext context)
        {
            var input = context.InputText;

            if (input.Length == 1 && input[0] == '-')
            {
                return context.Add(ValidationResult.Create(input, 0));
            }

            double doubleResult;
            if (double.TryParse(input, out doubleResult))
            {
                // With one place, 1.25 becomes 1.3 and -1.25 becomes -1.3.
                var result = Math.Round(doubleResult, _places, MidpointRounding.AwayFromZero);
                return context.Add(ValidationResult.Create(result.ToString(), result));
            }

            return context.Add(ValidationResult.CreateError(input, "Unable to parse double value from input."));
        }
    }
}
