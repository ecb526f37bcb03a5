/*
 * Shortcuts that build a ValidationContext from raw text and pass it to a rule or to
 * IValidationEngine.ApplyRule. Partial input treats null or empty text as valid before any rule
 * runs, while final input always reaches the engine. The overload that takes a RuntimeValue also
 * gives the engine a stored value, which DateRuleAllowsNoSeparators checks for a numeric date.
 */
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Validation
    {
    public static class ValidationEngineExtensions
        {
        public static ValidationContext Apply(this IValidationRule rule, string input)
            {
            return rule.Apply(new ValidationContext(input));
            }

        public static ValidationContext ValidatePartialInput( this IValidationEngine engine, string ruleName, string inputText )
            {
            var validationContext = new ValidationContext(inputText);

            // For now this is the simplest way to allow entering some empty values during the "while" entering phase.
            if (string.IsNullOrEmpty(inputText))
                {
                // Null becomes an empty string in the result and the named rule is never
                // consulted, so even a rule that rejects empty text accepts it here.
                return validationContext.Add(ValidationResult.Create(string.Empty, string.Empty));
                }

            return engine.ApplyRule(ruleName, validationContext);
            }

        public static ValidationContext ValidateFinalInput( this IValidationEngine engine, string ruleName, string inputText )
            {
            return engine.ApplyRule(ruleName, new ValidationContext(inputText));
            }

        public static ValidationContext ValidateFinalInput( this IValidationEngine engine, string ruleName, string inputText, RuntimeValue value )
            {
            return engine.ApplyRule( ruleName, new ValidationContext( inputText, value ) );
            }
        }
    }
