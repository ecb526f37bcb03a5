/*
 * Base type for rules: subclasses implement Apply and add their results to the given context.
 */
namespace Sollavo.Runtime.Calculation.Validation
    {
    public abstract class ValidationRuleBase : IValidationRule
        {
        public abstract ValidationContext Apply( ValidationContext context );
        }
    }
