/*
 * Applies NumberRule, then adds an error when a successfully parsed value is negative; zero
 * passes.
 */
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Validation.Rules
{
    public class PositiveNumberRule : NumberRule
    {
        public override ValidationContext Apply(ValidationContext context)
        {
            var answer = base.Apply(context);
            if (!answer.IsError && answer.Value.AsDouble < 0)
            {
                answer.Add(ValidationResult.CreateError(answer.InputText, "The value is not a positive number."));
            }
            return answer;
        }
    }
}
