/*
 * Converts typed percentages to fractions. A trailing % or a magnitude of at least 1 divides by
 * 100, so 50 and 50% both give 0.5, 0.5 stays 0.5, and 0.5% gives 0.005.
 */
using Sollavo.Core;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Validation.Rules
{
    public class PercentageRuleBase : ValidationRuleBase
    {
        public override ValidationContext Apply(ValidationContext context)
        {
            var input = context.InputText;

            // The literal "*%" is accepted as zero, with text "0".
            if (input.Equals("*%"))
            {
                return context.Add(ValidationResult.Create("0", 0));
            }

            var hadPercent = false;
            if (input.EndsWith("%"))
            {
                hadPercent = true;
                input = input.Substring(0, input.Length - 1);
            }

            double doubleVal;
            if (double.TryParse(input, out doubleVal))
            {
                var shouldDivide = hadPercent || doubleVal >= 1 || doubleVal <= -1;
                var realDouble = shouldDivide ? doubleVal / 100.0 : doubleVal;
                return context.Add(ValidationResult.Create(realDouble.ToString(), realDouble));
            }

            // The error carries the input with any trailing % already removed.
            return context.Add(ValidationResult.CreateError(input, "Unable to convert input to a percentage."));
        }
    }
}
