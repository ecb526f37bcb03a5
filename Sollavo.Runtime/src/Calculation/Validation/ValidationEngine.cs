/*
 * Builds the default table of named input rules and defines the rules it uses. Each rule reads
 * ValidationContext.InputText and appends a ValidationResult that carries either a parsed
 * RuntimeValue or an error. CreateDefaultRuleBasedEngine registers every built-in rule wrapped by
 * IgnoreErrors, which runs the rule on a private copy of the context and copies back only
 * non-Invalid results, so a failing built-in rule leaves the caller's context without any result
 * from it. Composite rules such as NumberRule and DefaultFinalRule try their members in order,
 * each on a fresh context, and keep the first one without an error. Provider rules are registered
 * last and are not wrapped, so they replace a built-in rule of the same name and their errors do
 * reach the context.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Mail;
using System.Text.RegularExpressions;
using Sollavo.Core;
using Sollavo.Core.Identity;
using Sollavo.Runtime.Calculation.Values;
using System.Linq;


namespace Sollavo.Runtime.Calculation.Validation
    {
    
    using Rules;

    /// <summary>
    /// Factory for the default engine and home of the IgnoreErrors extension; it holds no state.
    /// </summary>
    public static class ValidationEngine
        {
        /// <summary>
        /// Same as CreateDefaultRuleBasedEngine without a provider, so only the built-in rules are
        /// registered.
        /// </summary>
        public static IValidationEngine CreateDefault()
            {
            return CreateDefaultRuleBasedEngine();
            }

        /// <summary>
        /// customRules may be null. The engine looks names up case-insensitively and DefineRule
        /// replaces any earlier entry, so the last registration under a name wins.
        /// </summary>
        public static IValidationEngine CreateDefaultRuleBasedEngine( IValidationRuleProvider customRules = null )
            {
            var defaultEngine = new ValidationRuleValidationEngine();

            // Any, String, Text, PartialText and DefaultPartial all use AnyRule, which adds no
            // result, so these names accept any text.
            defaultEngine.DefineRule( "Any",                    new AnyRule().IgnoreErrors() );
            defaultEngine.DefineRule( "String",                 new AnyRule().IgnoreErrors() );
            defaultEngine.DefineRule( "Text",                   new AnyRule().IgnoreErrors() );
            defaultEngine.DefineRule( "Upper",                  new UpperRule().IgnoreErrors() );
            defaultEngine.DefineRule( "Boolean",                new BooleanRule().IgnoreErrors() );
            defaultEngine.DefineRule( "Integer",                new IntegerRule().IgnoreErrors() );
            defaultEngine.DefineRule( "Double",                 new DoubleRule().IgnoreErrors() );
            defaultEngine.DefineRule( "Decimal",                new DecimalRule().IgnoreErrors() );
            defaultEngine.DefineRule( "Number",                 new NumberRule().IgnoreErrors() );
            // Only the constructor argument differs across the three RoundedNumber names;
            // ApplyRule runs any listed name containing Rounded before the other names.
            defaultEngine.DefineRule( "RoundedNumber",          new RoundedNumberRule( 0 ).IgnoreErrors()); 
            defaultEngine.DefineRule( "RoundedNumber1",         new RoundedNumberRule( 1 ).IgnoreErrors());
            defaultEngine.DefineRule( "RoundedNumber2",         new RoundedNumberRule( 2 ).IgnoreErrors());

            defaultEngine.DefineRule( "PositiveNumber",         new PositiveNumberRule().IgnoreErrors() );
            // Most Partial names reuse the class of the matching final name; the exceptions here
            // are Boolean, Date, Percent, Ein and Ssn.
            defaultEngine.DefineRule( "PartialInteger",         new IntegerRule().IgnoreErrors() );
            defaultEngine.DefineRule( "PartialDouble",          new DoubleRule().IgnoreErrors() );
            defaultEngine.DefineRule( "PartialDecimal",         new DecimalRule().IgnoreErrors() );
            defaultEngine.DefineRule( "PartialBoolean",         new PartialBooleanRule().IgnoreErrors() );
            defaultEngine.DefineRule( "PartialText",            new AnyRule().IgnoreErrors() );
            defaultEngine.DefineRule( "PartialNumber",          new NumberRule().IgnoreErrors() );
            defaultEngine.DefineRule( "PartialPositiveNumber",  new PositiveNumberRule().IgnoreErrors() );
            defaultEngine.DefineRule( "PartialUpper",           new UpperRule().IgnoreErrors() );
            // Final dates accept text with separators or 5 to 8 bare digits, while PartialDate
            // only checks the characters and sections typed so far and keeps the raw text as the
            // value.
            defaultEngine.DefineRule( "Date",                   new DateRuleAllowsNoSeparators().IgnoreErrors() );
            defaultEngine.DefineRule( "PartialDate",            new PartialDateWithoutAutoInsertRule().IgnoreErrors() );

            // PartialPercent uses PositiveNumberRule instead of the Percent class, so partial and
            // final percent input are checked by different rules.
            defaultEngine.DefineRule( "PartialPercent",         new PositiveNumberRule().IgnoreErrors() );
            defaultEngine.DefineRule( "Percent",                new PercentageRuleBase().IgnoreErrors() );

            defaultEngine.DefineRule( "Phone",                  new PhoneStandardRule().IgnoreErrors() );
            defaultEngine.DefineRule( "PartialPhone",           new PhoneStandardRule().IgnoreErrors() );
            defaultEngine.DefineRule( "PhoneDashes",            new PhoneDashesRule().IgnoreErrors() );
            defaultEngine.DefineRule( "PhoneSpaces",            new PhoneSpacesRule().IgnoreErrors() );
            defaultEngine.DefineRule( "PhoneNoSpace",           new PhoneNoSpaceRule().IgnoreErrors() );
            defaultEngine.DefineRule( "PhoneNoParens",          new PhoneNoParensRule().IgnoreErrors() );

            defaultEngine.DefineRule( "Ein",                    new EinRule().IgnoreErrors() );
            defaultEngine.DefineRule( "PartialEin",             new PartialEinRule().IgnoreErrors() );
            defaultEngine.DefineRule( "Ssn",                    new SsnRule().IgnoreErrors() );
            defaultEngine.DefineRule( "PartialSsn",             new PartialSsnRule().IgnoreErrors() );

            defaultEngine.DefineRule( "DefaultPartial",         new AnyRule().IgnoreErrors() );
            // DefaultFinal tries integer, double, decimal, date, boolean and SSN parses in that
            // order and falls back to AnyRule.
            defaultEngine.DefineRule( "DefaultFinal",           new DefaultFinalRule().IgnoreErrors() );
            
            // Allow specific application/runtime sets of validation rules to override built in rules
            if (customRules != null)
                {
                // Item1 is the name and Item2 the rule. These rules are stored as given, without
                // IgnoreErrors, so their error results reach the caller's context.
                customRules.GetRules().ForEach(info => defaultEngine.DefineRule(info.Item1, info.Item2));
                }

            return defaultEngine;
            }

        /// <summary>
        /// Wraps a rule so that its failures are dropped; every built-in rule above is registered
        /// through this method.
        /// </summary>
        public static IValidationRule IgnoreErrors( this IValidationRule rule )
            {
            return new IgnoreErrorsValidationRule( rule );
            }

        /// <summary>
        /// Holds the wrapped rule; Apply never passes an Invalid result on to the caller.
        /// </summary>
        class IgnoreErrorsValidationRule : IValidationRule
            {
            private readonly IValidationRule _inner;

            public IgnoreErrorsValidationRule( IValidationRule inner )
                {
                _inner = inner;
                }

            public ValidationContext Apply( ValidationContext context )
                {
                // A separate context with the same text and value isolates the inner rule, so its
                // errors cannot mark the caller's context as failed.
                var ignoreContext = new ValidationContext( context.InputText, context.Value );

                _inner.Apply( ignoreContext );

                // When the private context reports an error, nothing is copied, not even results
                // that the inner rule added before it failed.
                if (!ignoreContext.IsError)
                    {
                    // Forward only non-error results.
                    ignoreContext.Results.Where( r => r.State != ValidationResultState.Invalid )
                        .ForEach( r => context.Add( r ) );
                    }

                // Returns the caller's context, not the private one, so callers keep working on
                // the original.
                return context;
                }
            }
        }
    }

namespace Sollavo.Runtime.Calculation.Validation.Rules
    {
    /// <summary>
    /// Adds neither a result nor an error, so any input passes, including empty text, and the
    /// context's value stays as it was.
    /// </summary>
    public class AnyRule : ValidationRuleBase
        {
        public override ValidationContext Apply(ValidationContext context)
            {
            return context;
            }
        }
    }

namespace Sollavo.Runtime.Calculation.Validation.Rules
    {
    public class BooleanRule : ValidationRuleBase
        {
        public override ValidationContext Apply(ValidationContext context)
            {
            string input = context.InputText;

            bool b;
            // bool.TryParse accepts only true or false, in any letter case and with surrounding
            // whitespace; t, yes or 1 become an error.
            var result = bool.TryParse(input, out b) ? 
                ValidationResult.Create(input, RuntimeValue.Create(b)) :
                ValidationResult.CreateError(input, "Unable to parse input as a boolean value.", "Default");

            return context.Add(result);
            }
        }
    }

namespace Sollavo.Runtime.Calculation.Validation.Rules
    {
    /// <summary>
    /// Parses InputText as a date and stores it either as an OLE Automation serial number or, for
    /// dates before 1900, as the raw text; subclasses reshape the text and then reuse Apply.
    /// </summary>
    public class DateRule : ValidationRuleBase
        {
        /// <summary>
        /// provider and dateTimeStyles are used only when provider is non-null; the parameterless
        /// constructor passes null, so parsing then follows the current culture.
        /// </summary>
        protected DateRule(IFormatProvider provider, DateTimeStyles dateTimeStyles)
            {
            _provider = provider;
            _dateTimeStyles = dateTimeStyles;
            }

        protected DateRule()
            : this(null, DateTimeStyles.None)
            {
            }

        public override ValidationContext Apply(ValidationContext context)
            {
            var input = context.InputText;
            var result = ParseInput(input);

            if (!result.IsSuccess)
                {
                return context.Add(ValidationResult.CreateError(input, result.Message, "Default"));
                }
            else
                {
                return context.Add(ValidationResult.Create(input, result.Value));
                }
            }

        #region Implementation

        private Result<RuntimeValue> ParseInput(string input)
            {
            DateTime dateTime;

            // True exactly when a provider was supplied, which selects the overload that takes the
            // provider and styles; with null, the current culture and default styles apply.
            bool useDefaultDateTimeParsing = _provider != null;

            var success = useDefaultDateTimeParsing ?
                 DateTime.TryParse(input, _provider, _dateTimeStyles, out dateTime)
                 : DateTime.TryParse(input, out dateTime);

            if (success)
                {
                // if date is before 01/01/1900 keep the input text
                if (dateTime < minSerialDate)
                    {
                    return Result.Success(RuntimeValue.Create(input));
                    }
                else
                    {
                    // ToOADate counts days from 1899-12-30, so 1900-01-01 becomes 2 and 2020-01-01
                    // becomes 43831; this number is the value later code sees.
                    return Result.Success(RuntimeValue.Create(dateTime.ToOADate()));
                    }
                }
            else
                {
                return Result.Failure<RuntimeValue>("A valid date must be entered. (mm/dd/yyyy or mm/dd/yy). If date is on or before 12/31/1900, date must be entered as YYYY-MM-DD.");
                }
            }

        #endregion

        #region Fields

        /// <summary>
        /// Boundary for the choice between text and serial number in ParseInput; the comparison is
        /// strict, so 1900-01-01 itself becomes a number.
        /// </summary>
        static readonly DateTime minSerialDate = new DateTime(1900, 01, 01);

        private readonly IFormatProvider _provider;
        private readonly DateTimeStyles _dateTimeStyles;

        #endregion
        }
    }

namespace Sollavo.Runtime.Calculation.Validation.Rules
    {
    /// <summary>
    /// Date rule that also accepts a stored numeric date or a run of digits without separators,
    /// rebuilding either into slash-separated text before it calls DateRule.Apply.
    /// </summary>
    public class DateRuleAllowsNoSeparators : DateRule
        {
        public DateRuleAllowsNoSeparators(IFormatProvider provider, DateTimeStyles dateTimeStyles)
            : base(provider, dateTimeStyles)
            {
            }

        /// <summary>
        /// Uses DateRule's parameterless constructor, so parsing follows the current culture.
        /// </summary>
        public DateRuleAllowsNoSeparators()
            {
            // NoOp
            }

        public override ValidationContext Apply(ValidationContext context)
            {
            var input = context.InputText;

            // A '/' or '-' anywhere sends the text straight to DateRule with the original context
            // and value, skipping all the rebuilding below.
            if (input.IndexOf('/') != -1 || input.IndexOf('-') != -1) return base.Apply(context);
           
            // Each branch below either returns early or fills this fresh context, which holds only
            // text; the final DateRule pass runs on it and not on the caller's context.
            ValidationContext validationContext;

            // Check to see if this is a stored value.
            if (context.Value.IsNumeric)
                {
                // A numeric value is taken as a stored serial date: the text is ignored and
                // rebuilt from the number.
                double doubleValue = context.Value.AsDouble;
                // Serials outside what DateTime.MinValue and DateTime.MaxValue convert to are
                // rejected before FromOADate, which throws on values it cannot convert.
                if (DateTime.MaxValue.ToOADate() < doubleValue || DateTime.MinValue.ToOADate() > doubleValue)
                    {
                    return context.Add(ValidationResult.CreateError(input, "Not a proper OADate.", "Default"));
                    }
                else
                {
                // ToShortDateString uses the current culture, matching the culture-based parse of
                // the parameterless DateRule; under en-US, 43831 becomes 1/1/2020.
                input = DateTime.FromOADate( context.Value.AsDouble ).ToShortDateString( );

                validationContext = new ValidationContext( input ); 
                }
                }
                
            else
                {
                DateTime temp;
                // Text without separators that still parses as a date, such as one with a month
                // name, is normalised to the short date form.
                if (DateTime.TryParse(input, out temp))
                    {
                    validationContext = new ValidationContext(temp.ToShortDateString());
                    }
                else
                    {
                    // The length check does not verify that the characters are digits; non-digit
                    // text of this length is left to DateRule to reject. This error uses
                    // classification 2, not Default.
                    if (input.Length < 5 || input.Length > 8)
                        return context.Add(ValidationResult.CreateError(input, "Dates with no separators must be between 5 and 8 digits.", "2"));

                    var sb = new System.Text.StringBuilder( input );
                    // Odd lengths get a leading zero, taken as a one-digit month: 7042024 becomes
                    // 07042024 and 70424 becomes 070424.
                    if (input.Length == 5 || input.Length == 7)
                        sb.Insert( 0, "0" );
                    // Slashes go after the month and the day, and the second index already counts
                    // the first slash: 07042024 becomes 07/04/2024 and 070424 becomes 07/04/24.
                    sb.Insert( 2, "/" ).Insert( 5, "/" ); 

                    validationContext = new ValidationContext(sb.ToString());
                    }
               }

            // DateRule parses the rebuilt text; its result lands in the private context, not in
            // the caller's.
            var results = base.Apply(validationContext);
            // On failure only the first result is copied, carrying DateRule's message and the
            // rebuilt text it was given.
            if (results.IsError)
                return context.Add(results.Results.First());

            // On success the caller gets the rebuilt text instead of the raw digits, together with
            // the value the private context ends up holding.
            return context.Add(ValidationResult.Create(results.InputText, results.Value));
            }
        }
    }

namespace Sollavo.Runtime.Calculation.Validation.Rules
    {
    /// <summary>
    /// Plain DateRule with public constructors and no added behavior; DefaultFinalRule uses it, so
    /// digit runs are not rebuilt into dates there.
    /// </summary>
    public class DateRuleWithSeparators : DateRule
        {
        public DateRuleWithSeparators(IFormatProvider provider, DateTimeStyles dateTimeStyles)
            : base(provider, dateTimeStyles)
            {
            }

        public DateRuleWithSeparators()
            {
            // NoOp
            }
        }
    }

namespace Sollavo.Runtime.Calculation.Validation.Rules
    {
    /// <summary>
    /// Parses with decimal.TryParse under the current culture; the text is kept as typed and the
    /// decimal becomes the value.
    /// </summary>
    public class DecimalRule : ValidationRuleBase
        {
        public override ValidationContext Apply(ValidationContext context)
            {
            string input = context.InputText;

            // Just a '-' was entered.  We must allow this incase the next character is a 1-9.
            // Change to zero but leave it as the the InputText. This allows for the rest of the validation to complete properly.
            if (input.Length == 1 && input[0] == '-')
                {
                return context.Add(ValidationResult.Create(input, 0));
                }

            decimal tmp;
            // The default Number style accepts thousands separators but no exponent, so 1,234.5
            // passes and 1e3 fails here.
            var result =
                decimal.TryParse(input, out tmp) ?
                ValidationResult.Create(input, tmp) :
                ValidationResult.CreateError(input, "Unable to parse decimal value from input.", "Default");

            return context.Add(result);
            }
        }
    }

namespace Sollavo.Runtime.Calculation.Validation.Rules
    {
    /// <summary>
    /// Each member runs on its own fresh context and only the first one without an error is kept:
    /// 42 becomes an integer, 4.2 a double and true a boolean.
    /// </summary>
    public class DefaultFinalRule : OneOfCompositeValidationRuleBase
        {
        public DefaultFinalRule()
            : base(
            // Order is important here.
            new IntegerRule(),
            new DoubleRule(),
            new DecimalRule(),
            new DateRuleWithSeparators(),
            new BooleanRule(),
            new SsnRule(),
            new AnyRule()
            )
            {
            }
        }
    }

namespace Sollavo.Runtime.Calculation.Validation.Rules
    {
    /// <summary>
    /// Parses with double.TryParse under the current culture; the text is kept as typed and the
    /// double becomes the value.
    /// </summary>
    public class DoubleRule : ValidationRuleBase
        {
        public override ValidationContext Apply(ValidationContext context)
            {
            string input = context.InputText;

            // Just a '-' was entered.  We must allow this incase the next character is a 1-9.
            // Change to zero but leave it as the the InputText. This allows for the rest of the validation to complete properly.
            if (input.Length == 1 && input[0] == '-')
                {
                return context.Add(ValidationResult.Create(input, 0));
                }

            double tmp;
            // The default style accepts both thousands separators and exponents, so 1,234.5 and
            // 1e3 both pass.
            var result =
                double.TryParse(input, out tmp) ?
                ValidationResult.Create(input, tmp) :
                ValidationResult.CreateError(input, "Unable to parse double value from input.", "Default");

            return context.Add(result);
            }
        }
    }

namespace Sollavo.Runtime.Calculation.Validation.Rules
    {
    /// <summary>
    /// Accepts the phrases Applied For and Foreign US, typed in full or as a leading part, or an
    /// EIN; valid input is replaced in both text and value by its canonical form.
    /// </summary>
    public class EinRule : ValidationRuleBase
        {
        private const string AppliedFor = "Applied For";
        private const string ForeignUs = "Foreign US";

        public override ValidationContext Apply(ValidationContext context)
            {
            var input = context.InputText;
            // Backspace characters are removed before any matching.
            input = input.Replace( "\u0008", "" );


            // A case-insensitive leading part of a phrase expands to the whole phrase: app becomes
            // Applied For and f becomes Foreign US.
            if (input.Length <= AppliedFor.Length && input.EqualsIgnoreCase((AppliedFor.Substring(0, input.Length))))
            {
            return context.Add(ValidationResult.Create(AppliedFor, AppliedFor));
            }
            else if (input.Length <= ForeignUs.Length && input.EqualsIgnoreCase((ForeignUs.Substring(0, input.Length))))
            {
            return context.Add(ValidationResult.Create(ForeignUs, ForeignUs));
            }

            Tin tinTN;
            // First pass: accept only text that Tin formats back to the same text, ignoring
            // surrounding spaces, so input already in that form is kept.
            if (Tin.TryParse(input, TinType.None, throwIfError: false, tin: out tinTN) &&
                !(tinTN.FormattedValue.Trim() != input.Trim()))
                {
                return context.Add(ValidationResult.Create(tinTN.FormattedValue, tinTN.FormattedValue));
                }

            Tin tinEIN;
            // Second pass: parse as an EIN and accept it when the formatted form has 10
            // characters, the length of XX-XXXXXXX, replacing input typed in another shape with
            // that form.
            if (Tin.TryParse(input, TinType.Ein, throwIfError: false, tin: out tinEIN) &&
                (tinEIN.FormattedValue.Length == 10))
                {
                return context.Add(ValidationResult.Create(tinEIN.FormattedValue, tinEIN.FormattedValue));
                }

            // The error records the text with backspaces already removed.
            return context.AddError(input, "The value must be nine digits and follow the format of XX-XXXXXXX.");
            }
        }
    }

namespace Sollavo.Runtime.Calculation.Validation.Rules
    {
    /// <summary>
    /// Uses System.Net.Mail.MailAddress, whose constructor throws on text it cannot parse; any
    /// exception becomes an error. This rule is not among those CreateDefaultRuleBasedEngine
    /// registers.
    /// </summary>
    public class EmailAddressRule : ValidationRuleBase
        {
        public override ValidationContext Apply(ValidationContext context)
            {
            string input = context.InputText;

            ValidationResult result;

            try
                {
                var mailAddress = new MailAddress(input);
                // Address drops any display name and angle brackets, so the value can differ from
                // the input text, which is kept unchanged.
                string updated = mailAddress.Address;
                result = ValidationResult.Create(input, updated);
                }
            catch (Exception)
                {
                result = ValidationResult.CreateError(input, "Invalid email address.", "Default");
                }

            return context.Add(result);
            }
        }
    }

namespace Sollavo.Runtime.Calculation.Validation.Rules
    {
    public class IntegerRule : ValidationRuleBase
        {
        public override ValidationContext Apply(ValidationContext context)
            {
            string input = context.InputText;

            // Just a '-' was entered. We must allow this incase the next character is a 1-9.
            // Change to zero but leave it as the the InputText. This allows for the rest of the validation to complete properly.
            if (input.Length == 1 && input[0] == '-')
                {
                return context.Add(ValidationResult.Create(input, 0));
                }

            int tmp;
            // The default Integer style rejects decimals, thousands separators and values beyond
            // Int32, so 3000000000 fails and composites fall through to DoubleRule.
            var result =
                int.TryParse(input, out tmp) ?
                ValidationResult.Create(input, tmp) :
                ValidationResult.CreateError(input, "Unable to parse int value from input.", "Default");

            return context.Add(result);
            }
        }
    }

namespace Sollavo.Runtime.Calculation.Validation.Rules
    {
    /// <summary>
    /// Checks only how many characters follow the decimal separator; it does not check that the
    /// text is a number, and on success the text itself becomes the value.
    /// </summary>
    public class MaxDecimalPlacesRule : ValidationRuleBase
        {
        public MaxDecimalPlacesRule(int decimalPlaces)
            {
            DecimalPlaces = decimalPlaces;
            }

        public int DecimalPlaces { get; private set; }

        public override ValidationContext Apply(ValidationContext context)
            {
            var input = context.InputText;
            // Splits on the first character of the current culture's currency decimal separator,
            // for example '.' under en-US or ',' under de-DE.
            var splits = input.Split(new[] { CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator[0] });
            // Only text with exactly one separator is checked: with DecimalPlaces 2, 1.234 fails
            // because 234 has 3 characters, while 1.23 and 5 pass.
            if (splits.Length == 2 && splits[1].Length > DecimalPlaces)
                {
                return
                    context.Add(
                        ValidationResult.CreateError(
                            input,
                            string.Format("Value exceeds the specified maximum number of digits after decimal[{0}].",
                                          DecimalPlaces),
                            "Default"));
                }

            return context.Add(ValidationResult.Create(input, input));
            }
        }
    }

namespace Sollavo.Runtime.Calculation.Validation.Rules
    {
    public class NoSpaceRule : ValidationRuleBase
        {
        public override ValidationContext Apply(ValidationContext context)
            {
            string input = context.InputText;

            // Any whitespace character, leading, trailing or inside, is an error; otherwise the
            // text itself becomes the value. The match is limited by Constants.RegexTimeout.
            var result =
                Regex.IsMatch(input, @"[\n\r\t\s]", RegexOptions.None, Constants.RegexTimeout) ?
                ValidationResult.CreateError(input, "The value contained space(s).", "Default") :
                ValidationResult.Create(input, input);

            return context.Add(result);
            }
        }
    }

namespace Sollavo.Runtime.Calculation.Validation.Rules
    {
    /// <summary>
    /// A number check followed by an inclusive bounds check; on success the caller's context holds
    /// two results, NumberRule's and then this rule's double.
    /// </summary>
    public class NumberRangeRule : NumberRule
        {
        public NumberRangeRule(double minVal, double maxValue)
            {
            MinValue = minVal;
            MaxValue = maxValue;
            }

        public double MinValue { get; private set; }
        public double MaxValue { get; private set; }

        public override ValidationContext Apply(ValidationContext context)
            {
            // The base check runs on the caller's context itself, so any result it adds stays
            // there even when the range check below fails.
            ValidationContext resultsContext = base.Apply(context);
            if (resultsContext.IsError)
                {
                return resultsContext;
                }

            string input = context.InputText;

            double inputNum;
            // The text is parsed again as a double because the bounds are doubles; a lone '-',
            // which NumberRule accepts as 0, fails here.
            if (!double.TryParse(input, out inputNum))
                {
                return context.Add(ValidationResult.CreateError(input, "Unable to parse double value from input.", "Default"));
                }

            // Both bounds are inclusive: with 0 and 100, 100 passes and 100.5 fails with the
            // message The value is out of range [0-100].
            if (inputNum < MinValue || inputNum > MaxValue)
                {
                return
                    context.Add(
                        ValidationResult.CreateError(
                            input, string.Format("The value is out of range [{0}-{1}].", MinValue, MaxValue),
                            "Default"));
                }

            return context.Add(ValidationResult.Create(input, inputNum));
            }
        }
    }

namespace Sollavo.Runtime.Calculation.Validation.Rules
    {
    /// <summary>
    /// A lone '-' is accepted as 0 by IntegerRule, so DoubleRule and DecimalRule are never tried
    /// for it.
    /// </summary>
    public class NumberRule : OneOfCompositeValidationRuleBase
        {
        public NumberRule()
            : base(
            // Matching works through each item and picks the first item that fits.  
            // The order that we put the rules in is important if you want a more specific rule to be applied first.
            // For example if the DoubleRule were put before IntegerRule then any Integer items would be matched by DoubleRule first and the IntegerRule would never be applied.
            // We want to allow more specific rules to match first and then allow all.
            new IntegerRule(),
            new DoubleRule(),
            new DecimalRule()
            )
            {
            }
        }
    }

namespace Sollavo.Runtime.Calculation.Validation.Rules
    {
    /// <summary>
    /// Tries its rules in order, each on its own fresh context, and copies only the first result of
    /// the first successful rule; the other results and all failed attempts are discarded.
    /// </summary>
    public class OneOfCompositeValidationRuleBase : ValidationRuleBase
        {
        readonly IValidationRule[] _rules;

        protected OneOfCompositeValidationRuleBase(params IValidationRule[] rules)
            {
            _rules = rules;
            }

        public override ValidationContext Apply(ValidationContext context)
            {
            var inputText = context.InputText;
            foreach (var r in _rules)
                {
                // Carrying the caller's value lets members such as date rules see a stored value,
                // and the fresh context keeps a failed member's error away from the caller.
                var dummyContext = new ValidationContext(inputText, context.Value);
                r.Apply(dummyContext);

                if (!dummyContext.IsError)
                    {
                    var first = dummyContext.FirstResult;
                    return context.Add(first);
                    }
                }

            // Reached only when every member reported an error; the caller then gets one generic
            // error instead of the members' own messages.
            return context.AddError(inputText, "No matching rules in OneOfCompositeValidation");
            }
        }
    }

namespace Sollavo.Runtime.Calculation.Validation.Rules
    {
    /// <summary>
    /// Judges text that is still being typed: empty text is an error, one character is left
    /// undecided, and longer text is decided by its first letter.
    /// </summary>
    public class PartialBooleanRule : ValidationRuleBase
        {
        public override ValidationContext Apply(ValidationContext context)
            {
            string input = context.InputText;

            if (String.IsNullOrEmpty(input))
                {
                return context.Add(ValidationResult.CreateError(input, "Unable to parse bool value from input.", "Default"));
                }

            // From two characters on only the first letter counts and the text is replaced: tr
            // becomes True and Fa becomes False; any other first letter is an error.
            if (input.Length > 1)
                {
                switch (input[0])
                    {
                    case 'T':
                    case 't':
                        return context.Add(ValidationResult.Create("True", RuntimeValue.True));
                    case 'F':
                    case 'f':
                        return context.Add(ValidationResult.Create("False", RuntimeValue.False));
                    default:
                        return context.AddError(input, "Unable to parse bool value from input.");
                    }
                }

            // A single character, such as t, adds no result and so passes until more is typed.
            return context;
            }
        }
    }

namespace Sollavo.Runtime.Calculation.Validation.Rules
    {
    /// <summary>
    /// Checks a date while it is typed without inserting slashes: only digits and '/', at most 10
    /// characters, and each section within its range. The text itself becomes the value.
    /// </summary>
    public class PartialDateWithoutAutoInsertRule : ValidationRuleBase
        {
        private static readonly Range<int> MonthRange = Sollavo.Core.Range.Create(1, 12, true, true);
        private static readonly Range<int> DayRange = Sollavo.Core.Range.Create(1, 31, true, true);
        private static readonly Range<int> YearRange = Sollavo.Core.Range.Create(1, 3000, true, true);

        /// <summary>
        /// Text that does not parse as an int returns false, so such a section counts as out of
        /// range.
        /// </summary>
        private static bool IsInRange(string value, Range<int> range)
            {
            int result;
            return int.TryParse(value, out result) && range.IsInRange(result);
            }

        private static bool HasInvalidCharacters(IEnumerable<char> input)
            {
            return
                input.Any(
                    c =>
                    (c != '/') &&
                    !char.IsDigit(c));
            }

        /// <summary>
        /// The limit is the length of a full mm/dd/yyyy date, 10 characters.
        /// </summary>
        private static bool HasInvalidLength(string input)
            {
            return input.Length > "01/01/0000".Length;
            }

        public override ValidationContext Apply(ValidationContext context)
            {
            string input = context.InputText;

            if (HasInvalidCharacters(input))
                {
                return context.Add(ValidationResult.CreateError(input, "Input contains characters invalid in a Date.", "Default"));
                }

            if (HasInvalidLength(input))
                {
                return context.Add(ValidationResult.CreateError(input, "Input is too long for a Date.", "Default"));
                }

            if (ContainsInvalidSections(input))
                {
                return context.Add(ValidationResult.CreateError(input, "Input contains invalid month, day or year for a date.", "Default"));
                }

            return context.Add(ValidationResult.Create(input, input));
            }

        /// <summary>
        /// Reads the sections month first or year first, depending on the first section, and
        /// returns true when a section is out of range.
        /// </summary>
        private static bool ContainsInvalidSections(string input)
            {
            // More than two characters without a slash are not checked, so 12345 passes; one or
            // two digits still go through the month test.
            if (input.Length > 2 && input.IndexOf('/') == -1)
                {
                return false;
                }
            
            // At most three sections are made and empty ones are dropped, so a trailing slash as
            // in 12/ passes while typing; 1/2/3/4 leaves 3/4 as the year, which fails to parse.
            var sections = input.Split(new[] { '/' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (sections.Length == 0)
                {
                return false;
                }

            var firstSection = sections[0];
            // A first section from 1 to 12 is read as a month: 12/31 passes and 12/32 fails on the
            // day. A lone 0 passes as the start of a two-digit value.
            if (firstSection != "0" && IsInRange(firstSection, MonthRange))
                {
                return ValidateYearLastSections(sections);
                }

            // Otherwise a first section such as 2024 is read as a year, so 2024/13 fails on the
            // month.
            return (firstSection != "0" && IsInRange(firstSection, YearRange)) && ValidateYearFirstSections(sections);
            }

        /// <summary>
        /// Checks the sections in month, day, year order; a section of just 0 is skipped, since it
        /// is out of range yet can begin 01 to 09.
        /// </summary>
        private static bool ValidateYearLastSections(string[] sections)
            {
            for (var i = 0; i < sections.Length; i++)
                {
                var section = sections[i];
                switch (i)
                    {
                    case 0:
                        if (section != "0" && !IsInRange(section, MonthRange))
                            {
                            return true;
                            }
                        break;
                    case 1:
                        if (section != "0" && !IsInRange(section, DayRange))
                            {
                            return true;
                            }
                        break;
                    case 2:
                        if (section != "0" && !IsInRange(section, YearRange))
                            {
                            return true;
                            }
                        break;
                    }
                }
            return false;
            }

        /// <summary>
        /// The same checks in year, month, day order.
        /// </summary>
        private static bool ValidateYearFirstSections(string[] sections)
            {
            for (var i = 0; i < sections.Length; i++)
                {
                var section = sections[i];
                switch (i)
                    {
                    case 0:
                        if (section != "0" && !IsInRange(section, YearRange))
                            {
                            return true;
                            }
                        break;
                    case 1:
                        if (section != "0" && !IsInRange(section, MonthRange))
                            {
                            return true;
                            }
                        break;
                    case 2:
                        if (section != "0" && !IsInRange(section, DayRange))
                            {
                            return true;
                            }
                        break;
                    }
                }
            return false;
            }
        }
    }

namespace Sollavo.Runtime.Calculation.Validation.Rules
    {
    /// <summary>
    /// Phrase prefixes expand as in EinRule, while acceptable digits add no result, so the text
    /// stays as typed while more is entered.
    /// </summary>
    public class PartialEinRule : ValidationRuleBase
        {
        private const string AppliedFor = "Applied For";
        private const string ForeignUs = "Foreign US";

        public override ValidationContext Apply(ValidationContext context)
            {
            var input = context.InputText;
            input = input.Replace("\u0008", "");

            if (input.Length <= AppliedFor.Length && input.EqualsIgnoreCase((AppliedFor.Substring(0, input.Length))))
                {
                return context.Add(ValidationResult.Create(AppliedFor, AppliedFor));
                }
            else if (input.Length <= ForeignUs.Length && input.EqualsIgnoreCase((ForeignUs.Substring(0, input.Length))))
                {
                return context.Add(ValidationResult.Create(ForeignUs, ForeignUs));
                }

            Tin tinEIN;
            // Any text that Tin accepts as an EIN passes without a result and without
            // reformatting.
            if (Tin.TryParse(input, TinType.Ein, throwIfError: false, tin: out tinEIN))
                {
                return context;
                }

            // Text with a leading 0 that is all digits apart from dashes also passes, for example
            // 01-23; any other text gets the error.
            if (input.StartsWith("0"))
                {
                input = input.Replace("-", string.Empty);
                int tmp;
                if (int.TryParse(input, out tmp))
                    {
                    return context;
                    }
                }
            return context.AddError(input, "Unable to parse EIN from input.");
            }
        }
    }

namespace Sollavo.Runtime.Calculation.Validation.Rules
    {
    /// <summary>
    /// Adds nothing, so every partial SSN input passes.
    /// </summary>
    public class PartialSsnRule : ValidationRuleBase
        {
        public override ValidationContext Apply(ValidationContext context)
            {
            return context;
            }
        }
    }
