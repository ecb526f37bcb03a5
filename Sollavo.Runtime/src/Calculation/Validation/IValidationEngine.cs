/*
 * Named validation rules. Rules are defined by name, applied by name to a ValidationContext, and
 * supplied in bulk by a provider as name-and-rule pairs. Each rule maps one context to another.
 */
using System.Collections.Generic;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Validation
{
    public interface IValidationEngine
    {
        bool DefineRule( string ruleName, IValidationRule rule );
        ValidationContext ApplyRule( string ruleName, ValidationContext context );
    }

    public interface IValidationRuleProvider
    {
        IEnumerable<System.Tuple<string, IValidationRule>> GetRules();
    }

    public interface IValidationRule
    {
        ValidationContext Apply( ValidationContext context );
    }
}
