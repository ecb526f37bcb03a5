/*
 * Runs every inner rule against a fresh context made from the input text alone, then passes on
 * either the first result or every error.
 */
using System.Linq;

namespace Sollavo.Runtime.Calculation.Validation.Rules
{
    public class RequiresAllCompositeValidationRuleBase : ValidationRuleBase
    {
        private readonly IValidationRule[] _rules;

        public RequiresAllCompositeValidationRuleBase(params IValidationRule[] rules)
        {
            _rules = rules;
        }

        public override ValidationContext Apply(ValidationContext context)
        {
            var loopContext = new ValidationContext(context.InputText);
            // Each rule's return value is discarded, so only what it adds to loopContext counts.
            foreach (var rule in _rules)
            {
                rule.Apply(loopContext);
            }

            if (!loopContext.IsError)
            {
                // First throws if no rule added a result.
                var result = loopContext.Results.First();
                context.Add(result);
            }
            else
            {
                loopContext.Results.Where(r => r.IsError).ForEach(r => context.Add(r));
            }

            return context;
        }
    }
}
