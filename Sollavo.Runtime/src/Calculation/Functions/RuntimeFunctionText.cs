using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Calculation.Parser.Formats;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Calculation.Values.Services;
using System;

namespace Sollavo.Runtime.Calculation.Functions
{
    /// <summary>
    /// Implements Function 48 - the TEXT function
    /// </summary>
    [FunctionMetadata(48)]
    public class RuntimeFunctionText : IRuntimeFunction
    {
        /// <summary>
        /// The visitors are shared static instances. They hold no per-call data, because each
        /// call's state travels in the returned CurryState.
        /// </summary>
        private static readonly CurryFormat _arg1 = new CurryFormat();
        private static readonly TextImpl _arg2 = new TextImpl();

        /// <summary>
        /// First currying visitor - last argument: the pattern to use when converting the number to a string. 
        /// </summary>
        public class CurryFormat : CurryingVisitorResolvedText<string>
        {
            public override CurryState<string> Visit(IRuntimeFunctionContext context, string state, string value)
            {
                bool isInvalidPattern = false;
                // An empty or missing format skips conversion and leaves the pattern empty. The
                // numeric visitors treat an empty pattern specially.
                string formatPattern = string.IsNullOrEmpty(value) ? string.Empty : ExcelFormatConverter.ToRuntimeFormat(value, ref isInvalidPattern).ValueFormatExpression;
                // A format text that the converter flags as invalid ends the call with the
                // invalid-value error before the value is looked at.
                if (isInvalidPattern)
                {
                    return CurryState.InvalidValue(state);
                }

                CurryState<string> result;
                result.State = formatPattern;
                // The converted pattern becomes the state, so the value argument is visited next
                // with the pattern as its format.
                result.NextVisitor = _arg2;

                // return prepared for evaluation of our double value
                return result;
            }
        }

        /// <summary>
        /// Second last currying visitor - expecting a value to convert to a string.
        /// </summary>
        public class TextImpl : CurryingVisitorResolvedText<string>
        {
            /// <summary>
            /// Handle conversion of date time values
            /// </summary>
            public override CurryState<string> Visit(IRuntimeFunctionContext context, string format, DateTime value)
            {
                return CurryState.SimpleReturn(Formatter.FormatValue(format, RuntimeValueProxy.Create(value)).Text);
            }

            /// <summary>
            /// Handle conversion of decimal
            /// </summary>
            public override CurryState<string> Visit(IRuntimeFunctionContext context, string format, decimal value)
            {
                string text;
                if (string.IsNullOrEmpty(format))
                {
                    // With an empty format, only the sign survives. For example, -5 gives "-" and
                    // 5 or 0 gives "".
                    text = value < 0 ? "-" : string.Empty;
                }
                else
                {
                    text = Formatter.FormatValue(format, RuntimeValueProxy.Create(value)).Text;
                }
                return CurryState.SimpleReturn(text);
            }

            /// <summary>
            /// Handle conversion of doubles
            /// </summary>
            public override CurryState<string> Visit(IRuntimeFunctionContext context, string format, double value)
            {
                string text;
                if (string.IsNullOrEmpty(format))
                {
                    // This is the same empty-format rule as for decimals: a negative value gives
                    // "-", anything else gives "".
                    text = value < 0 ? "-" : string.Empty;
                }
                else
                {
                    text = Formatter.FormatValue(format, RuntimeValueProxy.Create(value)).Text;
                }
                return CurryState.SimpleReturn(text);
            }

            /// <summary>
            /// Handle special values, e.g. blank, etc
            /// </summary>
            public override CurryState<string> VisitSpecial(IRuntimeFunctionContext context, string format, VariantTypeCode specialType)
            {
                switch (specialType)
                {
                    case VariantTypeCode.Empty:
                        // Blank and empty values are formatted as the integer 0. With an empty
                        // format, they therefore give "".
                        return Visit(context, format, 0);
                }
                return base.VisitSpecial(context, format, specialType);
            }

            /// <summary>
            /// Handle conversion of integers
            /// </summary>
            public override CurryState<string> Visit(IRuntimeFunctionContext context, string format, int value)
            {
                string text;
                if (string.IsNullOrEmpty(format))
                {
                    // This is the same empty-format rule as for the other numeric types.
                    text = value < 0 ? "-" : string.Empty;
                }
                else
                {
                    text = Formatter.FormatValue(format, RuntimeValueProxy.Create(value)).Text;
                }
                return CurryState.SimpleReturn(text);
            }

            public override CurryState<string> Visit(IRuntimeFunctionContext context, string format, string value)
            {
                // Text that parses as a number is formatted as a double. For example, "12.5" goes
                // through the format. Other text is returned unchanged and the format is ignored.
                double? converted = ExcelStringConversion.TryParseToDouble(value);
                if (converted.HasValue)
                {
                    return Visit(context, format, converted.Value);
                }
                return CurryState.SimpleReturn(value);
            }
        }

        /// <summary>
        /// Excel specific call implementation that does housekeeping and calls the CLR implementation stated in Implementation.
        /// </summary>
        /// <param name="context">The calculation context.</param>
        /// <param name="arguments">The evaluated function arguments.</param>
        /// <returns>Variant value.</returns>
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // TEXT needs exactly two arguments: the value and the format.
            if (arguments.NumArguments != 2)
            {
                context.RecordErrorEvent("wrong number of arguments to function TEXT");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            else
            {
                return this.Implementation(context, arguments.Arg0, arguments.Arg1);
            }
        }

        /// <summary>
        /// Implementation - carries out the actual work performed by this function.
        /// </summary>
        /// <param name="context">Calculation context.</param>
        /// <param name="number">The number.</param>
        /// <param name="format">Requested number format to apply.</param>
        /// <returns>Calculated function value</returns>
        public Variant Implementation(IRuntimeFunctionContext context, Variant number, Variant format)
        {
            // The arguments are reversed so that the format is visited first. The visitor chain
            // starts with CurryFormat, which expects the pattern.
            FunctionArguments<Variant> arguments = new FunctionArguments<Variant>(new Variant[]
            {
                    format,
                    number
            });
            return _arg1.Call(context, arguments);
        }
    }
}
