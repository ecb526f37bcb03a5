/*
 * Turns constant values found inside formulas back into formula text. UnparseFormulaConstantValue
 * switches on the variant's type, writing scalars directly and recursing for lists, enhanced
 * values, app-defined values and lambdas. App-defined kinds are split between system kinds with
 * their own syntax, match expressions and a generic #AppValue form. Slice ranges and bracketed
 * parameters use the narrower UnparseLiteralParameter. Lambdas hand their body to a new
 * FormulaUnparser, so the two unparsers call each other for nested formulas.
 */
using Sollavo.Core;
using System;
using System.Globalization;
using System.Linq;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Formulas;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Unparser
{
    internal static class ValueUnparser
    {
        /// <summary>
        /// Maps each error code to its literal, such as #Div/0!; any code not listed throws.
        /// </summary>
        public static string CalcValueErrorToString(CalcValueError err)
        {
            switch (err)
            {
                case CalcValueError.InvalidName:
                    return "#Name!";
                case CalcValueError.InvalidReference:
                    return "#Ref!";
                case CalcValueError.InvalidValue:
                    return "#Value!";
                case CalcValueError.Null:
                    return "#Null!";
                case CalcValueError.DivideByZero:
                    return "#Div/0!";
                case CalcValueError.InvalidNumber:
                    return "#Num!";
                case CalcValueError.NotAvailable:
                    return "#N/A";
                case CalcValueError.NotImplemented:
                    return "#NotImplemented!";
                case CalcValueError.ParseError:
                    return "#ParseError!";
                default:
                    throw new ArgumentOutOfRangeException("err");
            }
        }

        /// <summary>
        /// The "o" format adds a Z or an offset after the fraction for a UTC or local DateTime, so
        /// such values never match the midnight tail and keep their full text.
        /// </summary>
        public static string ShortRoundTripDate(DateTime dt)
        {
            var s = dt.ToString("o");

            // Input:  "2015-01-20T00:00:00.0000000"     Output:  "2015-01-20"
            if (s.EndsWith("00:00:00.0000000"))
            {
                // Midnight dates are cut to the date part; 17 is the length of the time tail
                // including the "T", giving "2015-01-20".
                return s.Substring(0, s.Length - 17);
            }

            return s;
        }

        /// <summary>
        /// Throws for reference values and for any type not listed, so only constants may be
        /// passed.
        /// </summary>
        public static string UnparseFormulaConstantValue(Variant value, IFunctionLibrary functionLibrary, INavigableByUniformId context)
        {
            AppDefinedValue appDefinedValue;

            // Switch on performance sensitive explicit casts
            switch (value.GetValueType())
            {
                case VariantTypeInfo.Unset:
                    return "#Unset";
                case VariantTypeInfo.FailedMatch:
                    return "#FailedMatch";
                case VariantTypeInfo.Empty:
                    return "#Empty";
                case VariantTypeInfo.StickyEmpty:
                    return "#StickyEmpty";
                case VariantTypeInfo.DateTime:
                    // A date is written as d followed by the quoted text from ShortRoundTripDate.
                    return "d\"" + ShortRoundTripDate(value.ActualValue<DateTime>()) + "\"";
                case VariantTypeInfo.Double:
                    // The round-trip digits are written without an exponent, which the parser does
                    // not read, so 1E-09 becomes "0.000000001" and the text parses back to the
                    // same value.
                    var number = value.ActualValue<double>();
                    var text = number.ToString("R", CultureInfo.InvariantCulture);
                    var exponent = text.IndexOf('E');
                    if (exponent < 0)
                        return text;
                    var point = text.IndexOf('.');
                    // The count of fixed decimals is the number of mantissa digits after the point
                    // minus the exponent. "1.5E-07" has 1 digit and exponent -7, so 1 - (-7) = 8
                    // and F8 prints 0.00000015. "1E+20" has no point and exponent 20, so the count
                    // is raised to 0 and F0 prints all 21 digits.
                    var decimals = (point < 0 ? 0 : exponent - point - 1) - int.Parse(text.Substring(exponent + 1), CultureInfo.InvariantCulture);
                    return number.ToString("F" + Math.Max(0, decimals), CultureInfo.InvariantCulture);
                case VariantTypeInfo.Decimal:
                    // Decimal and int text use the current culture, unlike the invariant double
                    // text above.
                    return value.ActualValue<decimal>().ToString();
                case VariantTypeInfo.Int32:
                    return value.ActualValue<int>().ToString();
                case VariantTypeInfo.ByteArray:
                    return "byte[....]";
                case VariantTypeInfo.String:
                    // Embedded double quotes are doubled, so say "hi" becomes "say ""hi""" once
                    // the outer quotes are added.
                    return "\"" + value.ActualValue<string>().Replace("\"", "\"\"") + "\"";
                case VariantTypeInfo.Boolean:
                    return value.ActualValue<bool>() ? "TRUE" : "FALSE";
                case VariantTypeInfo.Error:
                    return CalcValueErrorToString(value.ActualValue<CalcValueError>());
                case VariantTypeInfo.Reference:
                    throw new InvalidOperationException("Cannot convert reference value to formula constant value");
                case VariantTypeInfo.ValueList:
                    // Each element is rendered by this same method, and the results are bracketed
                    // with commas, as in [1,"a",TRUE].
                    return value.ActualValue<System.Collections.Generic.IEnumerable<Variant>>().Select(v => UnparseFormulaConstantValue(v, functionLibrary, context)).JoinWithDelimiter("[", ",", "]");
                case VariantTypeInfo.EnhancedValue:
                    return UnparseEnhancedValue(value.ActualValue<EnhancedValue>(), functionLibrary, context);
                case VariantTypeInfo.AppDefinedValue:
                    appDefinedValue = value.ActualValue<AppDefinedValue>();
                    // The app type number selects the syntax; the payload is the inner variant.
                    return UnparseAppDefinedValue(appDefinedValue.AppTypeNum, appDefinedValue.Value, functionLibrary, context);
                case VariantTypeInfo.Lambda:
                   return UnparseLambda(value.ActualValue<RuntimeLambda>(), context);
            }
            throw new ArgumentOutOfRangeException("value", "UnparseFormulaConstantValue does not handle this value type");
        }

        private static string UnparseEnhancedValue(EnhancedValue enhancedValue, IFunctionLibrary functionLibrary, INavigableByUniformId context)
        {
            var valuePortionText = UnparseFormulaConstantValue(enhancedValue.Value, functionLibrary, context);
            var enhancementText = UnparseFormulaConstantValue(enhancedValue.ExtraData, functionLibrary, context);
            return String.Format("#EnhancedValue({0},{1})", valuePortionText, enhancementText);
        }

        /// <summary>
        /// Arguments x and y give (x,y) -&gt; body. Match lambdas, and lambdas whose only argument
        /// is _, are written as the body alone.
        /// </summary>
        private static string UnparseLambda(RuntimeLambda lambda, INavigableByUniformId context)
        {
            var argList = lambda.Arguments.JoinWithDelimiter("(", ",", ")");
            if (lambda.IsMatchLambda || argList == "(_)")
            {
                argList = string.Empty;
            }
            else
            {
                argList += " -> ";
            }
            // The body is rendered with the default function library and no context adjuster,
            // whatever library this call received.
            var exprUnparser = new FormulaUnparser();
            var exprText = exprUnparser.Unparse(context, lambda.Formula);
            return argList + exprText;
        }

        /// <summary>
        /// Kinds with their own syntax are dispatched; any other number is written as
        /// #AppValue(n,payload), with the payload rendered without a function library or context.
        /// </summary>
        private static string UnparseAppDefinedValue(int appTypeNum, Variant value, IFunctionLibrary functionLibrary, INavigableByUniformId context)
        {
            switch (appTypeNum)
            {
                case RuntimeAppDefinedValue.Property:
                case RuntimeAppDefinedValue.FormatString:
                case RuntimeAppDefinedValue.TypeCode:
                case RuntimeAppDefinedValue.RegularExpression:
                case RuntimeAppDefinedValue.SliceRange:
                    return UnparseSystemAppDefinedValue(appTypeNum, value);
                case RuntimeAppDefinedValue.MatchExpression:
                    return UnparseMatchExpression(value, functionLibrary, context);
            }

            return "#AppValue(" + appTypeNum.ToString() + "," + UnparseFormulaConstantValue(value, null, null) + ")";
        }

        /// <summary>
        /// Requires an enhanced value whose extra data is the expression and whose value is the
        /// property part, written as expr?prop; any other payload throws.
        /// </summary>
        private static string UnparseMatchExpression(Variant value, IFunctionLibrary functionLibrary, INavigableByUniformId context)
        {
            if (value.IsEnhancedValue)
            {
                var enhancedValue = value.ActualValue<EnhancedValue>();
                var exprText = UnparseFormulaConstantValue(enhancedValue.ExtraData, functionLibrary, context);
                var propExprText = UnparseFormulaConstantValue(enhancedValue.Value, functionLibrary, context);
                return exprText + "?" + propExprText;
            }
            throw new ArgumentOutOfRangeException("value");
        }

        /// <summary>
        /// An enhanced value renders its inner value as the same kind, then appends its extra data
        /// as bracketed literals. Property Name with extras 1 and 2 becomes Name[1,2]. The
        /// recursion ends at the plain value.
        /// </summary>
        private static string UnparseSystemAppDefinedValue(int appTypeNum, Variant value)
        {
            if (value.IsEnhancedValue)
            {
                var enhancedValue = value.ActualValue<EnhancedValue>();

                var corePrefix = UnparseSystemAppDefinedValue(appTypeNum, enhancedValue.Value);
                var literalArgs = UnparseLiteralParameters(enhancedValue.ExtraData);
                return corePrefix + literalArgs;
            }

            switch (appTypeNum)
            {
                case RuntimeAppDefinedValue.Property:
                    return value.ActualValue<string>(); // ShouldBeViableIdentifier; presumably, because that's what reference parse expects as output
                case RuntimeAppDefinedValue.FormatString:
                    // Single quotes are doubled inside the quoted format, so it's becomes 'it''s'.
                    return "'" + value.ActualValue<string>().Replace("'", "''") + "'";
                case RuntimeAppDefinedValue.TypeCode:
                    return value.ActualValue<string>(); // ShouldBeViableNamespace; presumably because that's what reference parse expects as output
                case RuntimeAppDefinedValue.RegularExpression:
                    // The pattern text is put in braces as it stands, without escaping.
                    return "{" + value.ActualValue<string>() + "}";
                case RuntimeAppDefinedValue.SliceRange:
                    return UnparseSliceRange(value.ActualValue<System.Collections.Generic.IEnumerable<Variant>>().ToList());
            }
            throw new ArgumentOutOfRangeException("appTypeNum");
        }

        /// <summary>
        /// An int -1 in the second slot marks an open end: [1,-1] gives *, [3,-1] gives 3..*, and a
        /// third entry adds a trailing part, so [3,-1,2] gives 3..*..2. Any other list is joined
        /// with .., so [2,5] gives 2..5, and a single entry is written alone.
        /// </summary>
        private static string UnparseSliceRange(System.Collections.Generic.List<Variant> sliceParams)
        {
            if (sliceParams.Count >= 2 && sliceParams[1].IsInt32 && sliceParams[1].ActualValue<int>() == -1)
            {
                if (sliceParams.Count == 2)
                {
                    if (sliceParams[0].IsInt32 && sliceParams[0].ActualValue<int>() == 1)
                    {
                        return "*";
                    }
                    return UnparseLiteralParameter(sliceParams[0]) + "..*";
                }

                return UnparseLiteralParameter(sliceParams[0]) + "..*.." + UnparseLiteralParameter(sliceParams[2]);
            }
            return sliceParams.Select(UnparseLiteralParameter).JoinWithDelimiter("", "..", "");
        }

        private static string UnparseLiteralParameters(Variant extraData)
        {
            // The extra data must hold a sequence; each item becomes a literal, and the items are
            // bracketed with commas.
            return extraData.ActualValue<System.Collections.Generic.IEnumerable<Variant>>().Select(UnparseLiteralParameter).JoinWithDelimiter("[", ",", "]");
        }

        /// <summary>
        /// Only doubles, ints and strings are accepted; any other type throws.
        /// </summary>
        private static string UnparseLiteralParameter(Variant value)
        {
            switch (value.GetValueType())
            {
                case VariantTypeInfo.Double:
                    // Doubles here use default ToString, unlike the round-trip form used for
                    // formula constants.
                    return value.ActualValue<double>().ToString();
                case VariantTypeInfo.Int32:
                    return value.ActualValue<int>().ToString();
                case VariantTypeInfo.String:
                    var actual = value.ActualValue<string>();
                    // A string that starts with a quote loses that quote, has its remaining quotes
                    // doubled and is wrapped in new quotes, so a stored "x"y is written "x""y".
                    // Strings without a leading quote are written bare.
                    if (actual.StartsWith("\""))
                    {
                        return "\"" + actual.Substring(1).Replace("\"", "\"\"") + "\"";
                    }
                    return actual;
            }

            throw new ArgumentOutOfRangeException("value", "UnparseLiteralParameter does not handle this value type");
        }
    }
}
