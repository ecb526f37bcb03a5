/*
 * Turns a criterion into an operator and a comparable value, then tests evaluated values against
 * them. The criterion may be a plain value, a string with a leading operator such as ">=10", or a
 * brace-delimited regex. The constructors set _op and ComparableValue once, and MeetsCriterion
 * only reads them. When matching, regex, empty and mismatched-type cases are handled before the
 * final ordered comparison.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Sollavo.Core;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.FunctionSupport
{
    /// <summary>
    /// This is a v8 replacement of Biff MaterValue
    ///
    /// It has some cool parsing and maintenence smarts.
    ///
    /// NOTE that the match questions always assume the values are evaluated array elements.
    /// They may match against an error value, but not something that's not evaluated.
    /// </summary>
    public class ValueCriterion
    {
        /// <summary>
        /// The order matters. Two-character operators come before their one-character prefixes, so
        /// "&lt;=" is never read as "&lt;". Each entry's index is also the position of its Operator
        /// member, and "{" maps to RegEx.
        /// </summary>
        private static readonly string[] CriteriaOps = {"<=", ">=", "<>", "<", "=", ">", "{"};

        /// <summary>
        /// The first seven members line up by position with CriteriaOps, and ParseStringCriterion
        /// relies on that order.
        /// </summary>
        private enum Operator
        {
            LessEqualOp,
            GreaterEqualOp,
            NotEqualOp,
            LessOp,
            EqualOp,
            GreaterOp,
            RegEx,
            InvalidOp,
            NoOp
        }

        private Regex _regEx;
        private Operator _op;


        /// <summary>
        /// Construct an empty ValueCriterion for COUNTBLANK and COUNTIFBLANK
        /// </summary>
        public ValueCriterion()
        {
            // With InvalidOp, BadCriteria is true and MeetsCriterion returns false for every
            // value.
            _op = Operator.InvalidOp;
        }

        /// <summary>
        /// Construct an equality criterion against a double
        /// </summary>
        public ValueCriterion(double equalsValue)
        {
            _op = Operator.EqualOp;
            ComparableValue = RuntimeValueProxy.Proxy.CreateValue(equalsValue);
        }

        public ValueCriterion(int equalsValue)
        {
            _op = Operator.EqualOp;
            ComparableValue = RuntimeValueProxy.Proxy.CreateValue(equalsValue);
        }

        public ValueCriterion(bool equalsValue)
        {
            _op = Operator.EqualOp;
            ComparableValue = RuntimeValueProxy.Proxy.CreateValue(equalsValue);
        }

        public ValueCriterion(DateTime equalsValue)
        {
            _op = Operator.EqualOp;
            ComparableValue = RuntimeValueProxy.Proxy.CreateValue(equalsValue);
        }

        /// <summary>
        /// Construct an empty/blank criterion
        /// </summary>
        public ValueCriterion(VariantTypeCode vt)
        {
            // Only Empty gives an equality test against the empty value; any other type code makes
            // the criterion invalid.
            if (vt == VariantTypeCode.Empty || vt == VariantTypeCode.Empty)
            {
                _op = Operator.EqualOp;
            }
            else
            {
                _op = Operator.InvalidOp;
            }

            ComparableValue = RuntimeValueProxy.Empty;
        }

        /// <summary>
        /// Construct a criterion from a variant.
        /// </summary>
        public ValueCriterion(Variant criterion)
        {
            ParseCriterion(criterion);
        }
        
        public ValueCriterion(string criterion)
        {
            ParseStringCriterion(criterion);
        }

        public bool BadCriteria
        {
            get { return _op == Operator.InvalidOp; }
        }

        public Variant ComparableValue { get; private set; }

        private void ParseCriterion(Variant criterion)
        {
            bool calcStringForTokens = false;

            //Use this list to catch all non-comparablewith types.
            switch (criterion.GetValueType())
            {
                // Simple types that actually match rather than requiring language parsing

                case VariantTypeInfo.Empty:
                // Empty, boolean, numeric and error criteria need no parsing; they are compared
                // for equality against the criterion value itself.
                case VariantTypeInfo.Boolean:
                case VariantTypeInfo.Double:
                case VariantTypeInfo.Int32:
                case VariantTypeInfo.Error:
                    _op = Operator.EqualOp; //These mean something...
                    ComparableValue = criterion; //...and we can just compare these.
                    break;

                // A string may carry an operator prefix, so it goes through ParseStringCriterion,
                // which sets both _op and ComparableValue.
                case VariantTypeInfo.String:
                    _op = Operator.EqualOp;
                    calcStringForTokens = true;
                    break;

                // Any other value type makes the criterion invalid and leaves ComparableValue
                // null.
                default:
                    _op = Operator.InvalidOp;
                    return;
            }

            if (calcStringForTokens)
            {
                string stringCriterion = criterion.ActualValue<string>();
                ParseStringCriterion(stringCriterion);
            }
        }

        private void ParseStringCriterion(string criterionString)
        {
            int opIndex = 0;

            bool parsed = false;
            foreach (string criteria in CriteriaOps)
            {
                if (criterionString.StartsWith(criteria))
                {
                    // opIndex selects the Operator member at the same position. For example, ">=5"
                    // matches at index 1, giving GreaterEqualOp and leaving "5".
                    _op = (Operator) Enum.GetValues(typeof (Operator)).GetValue(opIndex);
                    criterionString = criterionString.Substring(criteria.Length);
                    parsed = true;
                    break;
                }
                ++opIndex;
            }

            // Without a prefix, the loop runs to the end and the whole string becomes an equality
            // test; for example, "apple" means equal to "apple".
            if (!parsed && opIndex == CriteriaOps.Length)
            {
                _op = Operator.EqualOp;
                parsed = true;
            }

            // regEx criteria expressions come in the original expression form, but not the standard operator+value type.
            if (_op == Operator.RegEx)
            {
                // i = IngoreCase (the default)
                // c = Case sensitive, more Excel like
                bool stripped = false;
                bool ignoreCase = true;
                // A trailing "}i" or "}c" chooses case handling, and the suffix itself is matched
                // ignoring case. A bare "}" keeps ignore-case. For example, "{^ab}c" gives the
                // case-sensitive pattern "^ab".
                if (criterionString.EndsWith("}i", StringComparison.OrdinalIgnoreCase))
                {
                    stripped = true;
                    criterionString = criterionString.Substring(0, criterionString.Length - 2);
                }
                else if (criterionString.EndsWith("}c", StringComparison.OrdinalIgnoreCase))
                {
                    stripped = true;
                    ignoreCase = false;
                    criterionString = criterionString.Substring(0, criterionString.Length - 2);
                }
                else if (criterionString.EndsWith("}"))
                {
                    stripped = true;
                    criterionString = criterionString.Substring(0, criterionString.Length - 1);
                }

                if (stripped)
                {
                    // The time spent on each match is bounded by Constants.RegexTimeout.
                    _regEx = new Regex(criterionString, ignoreCase
                        ? RegexOptions.IgnoreCase
                        : RegexOptions.None, Constants.RegexTimeout);
                }
                else
                {
                    // No closing brace, so it falls back to equality against the whole
                    // original text, brace included.
                    _op = Operator.EqualOp;
                    criterionString = "{" + criterionString;
                }
            }

            // A regex criterion keeps ComparableValue null. Every other parsed form converts the
            // remaining text, such as the "10" left after ">=".
            if (parsed && _op != Operator.RegEx)
            {
                ComparableValue = ValueConverterHelper.CreateValueCriteriaString(criterionString);
            }

            // An Int32 comparable value becomes a double, so an Int32 5 is stored as 5.0, and
            // numeric comparisons use one number type.
            if (ComparableValue != null && ComparableValue.IsInt32)
            {
                ComparableValue = RuntimeValueProxy.Proxy.CreateValue((double) ComparableValue.ActualValue<int>());
            }
        }

        /// <summary>
        /// Tests a value in stages. An error never matches "&gt;" and an invalid criterion never
        /// matches. A regex matches against text, and an empty value only matches "&lt;&gt;".
        /// Mismatched types are coerced toward the criterion's type, and what remains is compared
        /// ignoring case for text equality, or by the proxy ordering otherwise.
        /// </summary>
        public bool MeetsCriterion(IRuntimeValueContext calculationContext, Variant value, bool isArrayEvaluation = false)
        {
            //hm. this is how we know how to work around #N/A in matching functions.
            if (value.IsError() && _op == Operator.GreaterOp)
            {
                return false;
            }

            if (_op == Operator.InvalidOp)
            {
                return false;
            }

            // Errors are resolved to text as well, so a regex can match an error value. A value
            // with no text form never matches.
            if (_op == Operator.RegEx)
            {
                string valueString = ResolveTextIncludingErrorsVisitor.Resolve(calculationContext, value);
                if (valueString == null)
                {
                    return false;
                }
                return _regEx.Match(valueString).Success;
            }

            // An empty value matches only under "<>", and only when the criterion value is not
            // empty. For example, "<>5" matches an empty cell, but "=5" does not.
            if (value.IsEmpty)
            {
                if (_op != Operator.NotEqualOp)
                {
                    return false;
                }
                return !ComparableValue.IsEmpty;                
            }

            if (ComparableValue.GetValueType() != value.GetValueType())
            {
                bool proceed = false;
                // With a numeric criterion, any value except a boolean is resolved to a double
                // where possible, so booleans never compare as numbers.
                if (ComparableValue.IsNumeric && !value.IsBool)
                {
                    // For numeric criteria, resolve the value to a number where possible.
                    double? d = ResolveDoubleVisitor.Resolve(calculationContext, value);
                    if (d.HasValue)
                    {
                        value = Variant.Create(d.Value);
                        proceed = true;
                    }
                }

                if (ComparableValue.IsString)
                {
                    // Under ">", a number never satisfies a text criterion.
                    if (value.IsNumeric && _op == Operator.GreaterOp)
                    {
                        return false;
                    }

                    Result<string> resultString = value.TryAsString;
                    if (resultString.IsSuccess)
                    {
                        value = Variant.Create(resultString.Value);
                        proceed = true;
                    }
                }

                // If no coercion succeeded, "<>" treats the value as different and every other
                // operator fails.
                if (_op == Operator.NotEqualOp && !proceed)
                {
                    return true;
                }

                if (!proceed)
                {
                    return false;
                }
            }

            // Both think they are text. Do something quick and do an ignorecase search.
            if (ComparableValue.IsString && value.IsString && _op == Operator.EqualOp)
            {
                // Text equality ignores case, so "Apple" meets "=apple".
                return ComparableValue.ActualValue<string>().EqualsIgnoreCase(value.ActualValue<string>());
            }

            // Be succinct and commonsensical.
            try
            {
                // The sign of the comparison orders the value relative to ComparableValue. Any
                // exception thrown during the comparison counts as no match.
                int difference = RuntimeValueProxy.Proxy.Compare(value, ComparableValue);

                switch (_op)
                {
                    case Operator.LessEqualOp:
                        return (difference <= 0);
                    case Operator.GreaterEqualOp:
                        return (difference >= 0);
                    case Operator.NotEqualOp:
                        return (difference != 0);
                    case Operator.LessOp:
                        return (difference < 0);
                    case Operator.EqualOp:
                        return (difference == 0);
                    case Operator.GreaterOp:
                        return (difference > 0);
                    // RegEx and InvalidOp have already returned above, so only the six comparison
                    // operators should reach this switch.
                    default:
                        throw new InvalidOperationException("Unexpected operator in ValueCriterion");
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
