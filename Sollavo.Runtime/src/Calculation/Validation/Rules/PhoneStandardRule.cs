/*
 * Formats 10 digits as (555) 123-4567 and 7 digits as 123-4567.
 */
namespace Sollavo.Runtime.Calculation.Validation.Rules
{
    public class PhoneStandardRule : PhoneRuleBase
    {
        public override ValidationContext Apply(ValidationContext context)
        {
            return ValidationSub(context, "(", ") ", "-");
        }
    }
}
