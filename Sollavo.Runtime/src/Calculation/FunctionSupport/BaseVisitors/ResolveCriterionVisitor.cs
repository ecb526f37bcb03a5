/*
 * Turns a criterion argument of a COUNTIF-style function into a visitor that later tests each
 * candidate value and returns a bool. Resolve dispatches the argument to the shared instance. A
 * string first passes through a prefix switch that picks one of six comparators, then
 * HandleStringValue, HandleRegex or HandleError parses the rest of the text. Numbers, booleans,
 * dates and other plain values become equality criteria. Each result pairs a comparator with the
 * parsed operand in a VisitorWithState, and null comes back for criteria that cannot be used, such
 * as arrays, errors, empty operands and invalid regular expressions.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Parser;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors
{
    /// <summary>
    /// This visitor turns a matrix cell value into a criterion which can be used in a COUNTIF() or a IF() function.
    /// In excel matrix cells containing values and strings starting with
    /// 
    /// > - matches those greater than -,
    /// < - matches those less than -,
    /// = or empty - matches strings or numbers that match -,
    /// </>= - matches those greater / less or equal to the specified value.
    /// &lt;&gt; - matches those not equal,
    /// 
    /// SpreadJS does the same, but also supports {} and {}i and {}c for regex equals. {} matches using a case insensitive
    /// comparison, {}c uses a case sensitive comparison.
    /// 
    /// </summary>
    public class ResolveCriterionVisitor : RuntimeValueVisitorResolvedValue<IRuntimeFunctionContext, IRuntimeValueVisitor<IRuntimeFunctionContext, bool>>
    {
        /// <summary>
        /// The returned visitor carries its operand, so it can be built once per criterion and
        /// applied to many cells. It is null when the value cannot serve as a criterion, and
        /// callers must check for that.
        /// </summary>
        public static IRuntimeValueVisitor<IRuntimeFunctionContext, bool> Resolve(IRuntimeFunctionContext context, Variant value)
        {
            return value.Accept(context, Visitor);
        }

        /// <summary>
        /// The comparators are shared and hold no operand; the operand travels in each
        /// VisitorWithState. _lessEqualComparator sets the flags of _lessComparator plus the flag
        /// of _equalComparator, and the greater pair follows the same pattern. _notEqualComparator
        /// is the only one that sets the fourth flag.
        /// </summary>
        private static readonly CriterionComparison _equalComparator = new CriterionComparison(false, false, true, false);
        private static readonly CriterionComparison _notEqualComparator = new CriterionComparison(true, true, false, true);
        private static readonly CriterionComparison _greaterComparator = new CriterionComparison(false, true, false, false);
        private static readonly CriterionComparison _greaterEqualComparator = new CriterionComparison(false, true, true, false);
        private static readonly CriterionComparison _lessComparator = new CriterionComparison(true, false, false, false);
        private static readonly CriterionComparison _lessEqualComparator = new CriterionComparison(true, false, true, false);

        /// <summary>
        /// The class has no instance fields, so this single instance serves every call.
        /// </summary>
        public static ResolveCriterionVisitor Visitor = new ResolveCriterionVisitor();

        // see https://support.microsoft.com/en-us/office/sumif-function-169b8c99-c05c-4483-a712-1697a653039b
        public override IRuntimeValueVisitor<IRuntimeFunctionContext, bool> Visit(IRuntimeFunctionContext context, string value)
        {
            // Strings shorter than two characters skip the prefix switch and fall through to the
            // exact match below. A lone "<" is therefore compared as literal text, and the empty
            // string as an empty string.
            if (value.Length < 2)
            {
            }
            else
            {
                // The first character picks the operator, and two-character operators are checked
                // before their one-character forms. For example "<=5" gives less-or-equal with 5,
                // "<>abc" not-equal with "abc", "<5" less with 5 and ">=2.5" greater-or-equal with
                // 2.5. Any other first character, such as a letter or digit, leaves the switch for
                // the exact match.
                switch (value[0])
                {
                    case '<':
                        switch (value[1])
                        {
                            case '=':
                                return HandleStringValue(_lessEqualComparator, value.Substring(2));
                            case '>':
                                return HandleStringValue(_notEqualComparator, value.Substring(2));
                            default:
                                return HandleStringValue(_lessComparator, value.Substring(1));
                        }
                    case '>':
                        if (value[1] == '=')
                        {
                            return HandleStringValue(_greaterEqualComparator, value.Substring(2));
                        }
                        return HandleStringValue(_greaterComparator, value.Substring(1));
                    case '=':
                        // A leading "=" is stripped and the rest goes through HandleStringValue.
                        // Unlike the plain path below, this lets the operand be an error code or a
                        // quoted string.
                        return HandleStringValue(_equalComparator, value.Substring(1));
                    case '{':
                        // Only the opening brace is removed here; HandleRegex looks for the
                        // closing suffix.
                        return HandleRegex(value.Substring(1));
                    case '#':
                        // error constants start with # as in #N/A!
                        return HandleError(value);
                }
            }

            // no special symbols, so match the exact value.
            int intValue;
            // Without an operator the text is tried as int, then double, then bool: "42" yields an
            // int operand, "42.5" a double and "TRUE" a bool, and anything else stays the original
            // string. These use the framework TryParse methods with their default culture, not
            // ValueConverterHelper as the prefixed path does.
            if (int.TryParse(value, out intValue))
            {
                return new VisitorWithState<int, bool>(_equalComparator, intValue);
            }
            double doubleValue;
            if (double.TryParse(value, out doubleValue))
            {
                return new VisitorWithState<double, bool>(_equalComparator, doubleValue);
            }
            bool boolValue;
            if (bool.TryParse(value, out boolValue))
            {
                return new VisitorWithState<bool, bool>(_equalComparator, boolValue);
            }
            return new VisitorWithState<string, bool>(_equalComparator, value);
        }

        /// <summary>
        /// Receives the whole string, '#' included. A recognised error code gives an equality test
        /// on that error; otherwise the full text, '#' kept, is compared as a string.
        /// </summary>
        private IRuntimeValueVisitor<IRuntimeFunctionContext, bool> HandleError(string pattern)
        {
            CalcValueError errorCode;
            if (Parser.Parser.ParseErrorCode(pattern, out errorCode))
            {
                return new VisitorWithState<CalcValueError, bool>(_equalComparator, errorCode);
            }
            return new VisitorWithState<string, bool>(_equalComparator, pattern);
        }

        /// <summary>
        /// Receives the text after the opening brace. "}i" and "}c" are tested before a bare "}" so
        /// the flag letter is not left in the pattern, and the test ignores case, so "}C" also
        /// selects case-sensitive matching. For example "{ab.}c" builds a case-sensitive regex for
        /// "ab.", and "{ab.}" a case-insensitive one.
        /// </summary>
        private IRuntimeValueVisitor<IRuntimeFunctionContext, bool> HandleRegex(string pattern)
        {
            bool isRegexSyntax = false;
            bool ignoreCase = true;

            if (pattern.EndsWith("}i", StringComparison.OrdinalIgnoreCase))
            {
                isRegexSyntax = true;
                pattern = pattern.Substring(0, pattern.Length - 2);
            }
            else if (pattern.EndsWith("}c", StringComparison.OrdinalIgnoreCase))
            {
                isRegexSyntax = true;
                ignoreCase = false;
                pattern = pattern.Substring(0, pattern.Length - 2);
            }
            else if (pattern.EndsWith("}"))
            {
                isRegexSyntax = true;
                pattern = pattern.Substring(0, pattern.Length - 1);
            }
            if (isRegexSyntax)
            {
                System.Text.RegularExpressions.Regex regExp;
                try
                {
                    // The timeout from Constants bounds how long a match may run. An invalid
                    // pattern makes the Regex constructor throw ArgumentException, which becomes a
                    // null criterion.
                    regExp = new System.Text.RegularExpressions.Regex(pattern,
                        ignoreCase
                            ? System.Text.RegularExpressions.RegexOptions.IgnoreCase
                            : System.Text.RegularExpressions.RegexOptions.None, 
                        Constants.RegexTimeout);
                    // The compiled regex becomes the state and RegexCriterion.Visitor takes the
                    // place of a comparator.
                    return new VisitorWithState<System.Text.RegularExpressions.Regex, bool>(RegexCriterion.Visitor, regExp);
                }
                catch (ArgumentException)
                {
                    return null;
                }
            }
            // Without a closing brace the text is not a regex. The brace removed by the caller is
            // put back and the whole string is matched literally, so "{abc" stays "{abc".
            return new VisitorWithState<string, bool>(_equalComparator, "{" + pattern);
        }

        /// <summary>
        /// Parses the operand that follows an operator, and empty text, as in a bare "&lt;&gt;" or
        /// "&gt;=", gives null. Otherwise it tries an error code, then int, double and bool, and
        /// the first success fixes the operand's type. So "&gt;=3" compares against the int 3, not
        /// the double 3.0.
        /// </summary>
        private static IRuntimeValueVisitor<IRuntimeFunctionContext, bool> HandleStringValue(CriterionComparison comparator, string textValue)
        {
            if (string.IsNullOrEmpty(textValue))
            {
                return null;
            }

            // check for error code, such as #N/A!
            CalcValueError cellValueError;
            if (Parser.Parser.ParseErrorCode(textValue, out cellValueError))
            {
                return new VisitorWithState<CalcValueError, bool>(comparator, cellValueError);
            }

            int intValue;
            if (ValueConverterHelper.StringToInt(textValue, out intValue))
            {
                return new VisitorWithState<int, bool>(comparator, intValue);
            }
            double doubleValue;
            if (ValueConverterHelper.StringToDouble(textValue, out doubleValue))
            {
                return new VisitorWithState<double, bool>(comparator, doubleValue);
            }
            bool boolValue;
            if (ValueConverterHelper.StringToBoolean(textValue, true, out boolValue))
            {
                return new VisitorWithState<bool, bool>(comparator, boolValue);
            }

            int len = textValue.Length;
            // Text of at least three characters wrapped in single quotes loses them, so "'abc'"
            // becomes "abc"; "''" is too short and stays as it is.
            if (len >= 3 && textValue[0] == '\'' && textValue[textValue.Length-1] == '\'')
            {
                textValue = textValue.Substring(1, len-2);
            }
            return new VisitorWithState<string, bool>(comparator, textValue);
        }

        /// <summary>
        /// Non-string values have no operator syntax, so each becomes an equality test against the
        /// value itself.
        /// </summary>
        public override IRuntimeValueVisitor<IRuntimeFunctionContext, bool> Visit(IRuntimeFunctionContext context, double value)
        {
            return new VisitorWithState<double, bool>(_equalComparator, value);
        }

        public override IRuntimeValueVisitor<IRuntimeFunctionContext, bool> Visit(IRuntimeFunctionContext context, bool value)
        {
            return new VisitorWithState<bool, bool>(_equalComparator, value);
        }

        public override IRuntimeValueVisitor<IRuntimeFunctionContext, bool> Visit(IRuntimeFunctionContext context, byte[] value)
        {
            return new VisitorWithState<byte[], bool>(_equalComparator, value);
        }

        public override IRuntimeValueVisitor<IRuntimeFunctionContext, bool> Visit(IRuntimeFunctionContext context, AppDefinedValue value)
        {
            return new VisitorWithState<AppDefinedValue, bool>(_equalComparator, value);
        }

        public override IRuntimeValueVisitor<IRuntimeFunctionContext, bool> Visit(IRuntimeFunctionContext context, decimal value)
        {
            return new VisitorWithState<decimal, bool>(_equalComparator, value);
        }

        public override IRuntimeValueVisitor<IRuntimeFunctionContext, bool> Visit(IRuntimeFunctionContext context, EnhancedValue value)
        {
            // The wrapper is unwrapped and its inner value dispatched back through this visitor,
            // so it resolves like the plain value.
            return value.Value.Accept(context, this);
        }

        public override IRuntimeValueVisitor<IRuntimeFunctionContext, bool> Visit(IRuntimeFunctionContext context, IEnumerable<Variant> valueList)
        {
            return new VisitorWithState<IEnumerable<Variant>, bool>(_equalComparator, valueList);
        }

        public override IRuntimeValueVisitor<IRuntimeFunctionContext, bool> Visit(IRuntimeFunctionContext context, int value)
        {
            return new VisitorWithState<int, bool>(_equalComparator, value);
        }

        public override IRuntimeValueVisitor<IRuntimeFunctionContext, bool> Visit(IRuntimeFunctionContext context, DateTime value)
        {
            return new VisitorWithState<DateTime, bool>(_equalComparator, value);
        }

        public override IRuntimeValueVisitor<IRuntimeFunctionContext, bool> Visit(IRuntimeFunctionContext context, Values.Arrays.ICellDataArray value)
        {
            // array of cell values are not supported as criteria, see https://support.microsoft.com/en-us/office/countif-function-e0de10c6-f885-4e71-abb4-1f464816df34
            return null;
        }

        public override IRuntimeValueVisitor<IRuntimeFunctionContext, bool> Visit(IRuntimeFunctionContext context, Values.Arrays.IValueArray value)
        {
            // array of values as such can not be used as criteria, see https://support.microsoft.com/en-us/office/countif-function-e0de10c6-f885-4e71-abb4-1f464816df34
            return null;
        }

        /// <summary>
        /// This covers an error passed as a value; error text such as "#N/A" arrives as a string
        /// and goes to HandleError instead.
        /// </summary>
        public override IRuntimeValueVisitor<IRuntimeFunctionContext, bool> Visit(IRuntimeFunctionContext context, CalcValueError value)
        {
            // in general cell values in ranges containing errors can not be counted with COUNTIF, unless the criterion is an error code.
            return null;
        }

        /// <summary>
        /// Known and EnhancedValue type codes resolve to AlwaysFalseVisitor.Visitor rather than to
        /// null; other special codes take the base handling.
        /// </summary>
        public override IRuntimeValueVisitor<IRuntimeFunctionContext, bool> VisitSpecial(IRuntimeFunctionContext context, VariantTypeCode specialType)
        {
            switch (specialType)
            {
                case VariantTypeCode.Known:
                case VariantTypeCode.EnhancedValue:
                    return AlwaysFalseVisitor.Visitor;
            }

            return base.VisitSpecial(context, specialType);
        }
    }
}
