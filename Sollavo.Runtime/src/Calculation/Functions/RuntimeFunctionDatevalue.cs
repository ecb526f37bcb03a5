/*
 * Parses text into a date and returns its OLE Automation serial. The single text argument is
 * assigned as is and passed to Implementation.
 */
using System;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    /// <summary>
    /// Runtime implementation of built-in function <see cref="BuiltInFunction.DateValue">DateValue</see>.
    /// </summary>
    [FunctionMetadataAttribute(BuiltInFunction.DateValue)]
    public class RuntimeFunctionDatevalue : CurryText<string>, IRuntimeFunction
    {
        public RuntimeFunctionDatevalue()
            : base(CurryArgument.Assign, CurryResult.InvalidValue, CurryVisitor.CalculatedReturn<string>(Implementation))
        {
        }

        private static Variant Implementation(IRuntimeFunctionContext context, string value)
        {
            DateTime result;
            // DateTime.TryParse uses the current culture. The parsed value must be strictly later
            // than the cutoff constant, so a value equal to it fails. A parse failure or too early
            // a value gives the invalid-value error.
            return DateTime.TryParse(value, out result) && result > new DateTime(1899, 12, 31)
                ? RuntimeValueProxy.Proxy.CreateValue(result.ToOADate())
                : RuntimeValueProxy.RuntimeErrorInvalidValue;
        }
    } // RuntimeFunctionDatevalue (class)
} // Sollavo.Runtime.Calculation.Functions namespace
