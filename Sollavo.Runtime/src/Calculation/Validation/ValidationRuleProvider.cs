/*
 * Supplies extra named rules to CreateDefaultRuleBasedEngine. This base yields none, so subclasses
 * override GetRules; Empty is a shared instance with no rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Runtime.Calculation.Validation
    {
    public class ValidationRuleProvider : IValidationRuleProvider
        {
        public static readonly ValidationRuleProvider Empty = new ValidationRuleProvider( );

        public virtual IEnumerable<Tuple<string, IValidationRule>> GetRules()
            {
            return Enumerable.Empty<Tuple<string, IValidationRule>>();
            }

        }
    }
