/*
 * Packs a criteria and a result into one app-defined value tagged MatchType, without evaluating
 * either of them.
 */
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Core.Values;


namespace Sollavo.Runtime.Calculation.Functions
{
    /// <summary>
    /// Runtime implementation of built-in function <see cref="BuiltInFunction.MatchExpression">MatchExpression</see>.
    /// </summary>
    [FunctionMetadataAttribute(BuiltInFunction.MatchExpression)]
    public class RuntimeFunctionMatchexpression : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // Exactly two arguments are required; otherwise an error event is recorded and the
            // invalid-value error is returned.
            if (arguments.NumArguments != 2)
            {
                context.RecordErrorEvent("wrong number of arguments to function MatchExpression");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments.Arg0, arguments.Arg1);
        }

        public Variant Implementation(IRuntimeFunctionContext context, Variant Criteria, Variant Result)
        {
            // Neither argument is resolved, so both are stored as received. EnhancedValue.Create
            // takes the result first and the criteria second, the reverse of the parameter order.
            var enhancedValue = RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(Result, Criteria));
            return RuntimeValueProxy.Proxy.CreateValue(AppDefinedValue.Create(BuiltInType.MatchType, enhancedValue));
        }
    } // RuntimeFunctionMatchexpression (class)
}   // namespace
