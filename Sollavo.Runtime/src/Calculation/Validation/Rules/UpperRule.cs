/*
 * Upper-cases the input with the invariant culture and uses the result as both the text and the
 * value.
 */
using System;
using Sollavo.Core;

namespace Sollavo.Runtime.Calculation.Validation.Rules
{
    public class UpperRule : ValidationRuleBase
    {
        public override ValidationContext Apply(ValidationContext context)
        {
            var input = context.InputText.ToUpperInvariant();
            return context.Add(ValidationResult.Create(input, input));
        }
    }
}
