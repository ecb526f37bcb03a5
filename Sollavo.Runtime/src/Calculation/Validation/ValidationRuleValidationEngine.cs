/*
 * Maps rule names, ignoring case, to rules and applies them to a context. A requested name is
 * first swapped through a fixed remap table and then split on ';' into rule names that run in turn
 * on the same context, stopping at the first error. Names with no registered rule are skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Sollavo.Runtime.Calculation.Values;
using Sollavo.Core;

namespace Sollavo.Runtime.Calculation.Validation
    {
    public class ValidationRuleValidationEngine : IValidationEngine
        {
        /// <summary>
        /// Filled through DefineRule; a later definition under the same name, in any letter case,
        /// replaces the earlier one.
        /// </summary>
        private readonly Dictionary<string, IValidationRule> _rules = new Dictionary<string, IValidationRule>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Keys and targets are ';'-separated lists: EINType;Number is replaced by Ein;EINType, so
        /// the Ein rule runs and EINType runs only if a rule is registered under that name.
        /// </summary>
        private readonly Dictionary<string, string> _ruleRemap = new Dictionary<string, string >( StringComparer.OrdinalIgnoreCase);

        public ValidationRuleValidationEngine( )
            {
            _ruleRemap.Add( "EINType;Number", "Ein;EINType" );
            _ruleRemap.Add( "RatioType;Percent", "Percent;RatioType" );
            _ruleRemap.Add( "DateType;Date", "Date;DateType" );
            _ruleRemap.Add( "PADateType;Date", "Date;PADateType" );
            _ruleRemap.Add( "F5500-DateType;Date", "Date;F5500-DateType" );
            _ruleRemap.Add( "KSDecimalType;Percent", "Percent;KSDecimalType" );

            _ruleRemap.Add( "USAmountType;Number", "RoundedNumber;USAmountType" );
            _ruleRemap.Add( "USAmountNNType;Number", "RoundedNumber;USAmountNNType" );
            _ruleRemap.Add( "BRASAREN8949SalesPriceTxt;Number", "RoundedNumber;BRASAREN8949SalesPriceTxt" );
            _ruleRemap.Add( "BRASAREN8949CostOrOtherBasisTxt;Number", "RoundedNumber;BRASAREN8949CostOrOtherBasisTxt" );
            }

        #region IValidationEngine Implementation


        public ValidationContext ApplyRule( string ruleName, ValidationContext context )
            {
            var rulesToApply = ruleName;

            // Remap compound rules to simple ones
            var maybeRemappedRuleName = _ruleRemap.TryFind( ruleName );
            if (maybeRemappedRuleName.IsSuccess)
                {
                rulesToApply = maybeRemappedRuleName.Value;
                }

            var rulesApplied = false;
            // Names containing Rounded run first and OrderBy is stable, so the rest keep their
            // order: RoundedNumber;USAmountType runs RoundedNumber, then USAmountType.
            foreach( var rule in rulesToApply.Split( new[] { ';' }, StringSplitOptions.RemoveEmptyEntries ).OrderBy( r => ( r.Contains( "Rounded" ) ? 0 : 1 ) ) )
                {
                IValidationRule validationRule;
                if( _rules.TryGetValue( rule, out validationRule ) )
                    {
                    rulesApplied = true;
                    validationRule.Apply( context );

                    // stop at first error
                    if( context.IsError )
                        return context;
                    }
                }

            // An error is added only when no name in the list matched and the dev-mode setting is
            // on; otherwise unmatched names pass without any result.
            if( !rulesApplied && ValidationDevModeSettings.ShowMissingValidationRules )
                {
                context.Add( ValidationResult.CreateError( context.InputText,
                                                           RuntimeValue.RuntimeErrorInvalidReference,
                                                           "No Rule found to validate against.",
                                                           "Default" ) );
                }

            return context;
            }

        /// <summary>
        /// Always overwrites any existing entry and always returns true.
        /// </summary>
        public bool DefineRule( string ruleName, IValidationRule rule )
            {
            _rules[ ruleName ] = rule;
            return true;
            }

        #endregion
        }
    }
