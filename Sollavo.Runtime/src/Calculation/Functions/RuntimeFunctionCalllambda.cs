/*
 * Turns a callable value into a function call. The count is checked first, the first argument is
 * taken as the callable and resolved fully to a value, and it goes with the argument collection to
 * LambdaHelper.CallLambda, whose result is returned unchanged.
 */
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Core.Values;


namespace Sollavo.Runtime.Calculation.Functions
{
    /// <summary>
    /// Runtime implementation of built-in function <see cref="BuiltInFunction.CallLambda">CallLambda</see>.
    /// </summary>
    [FunctionMetadataAttribute(BuiltInFunction.CallLambda)]
    public class RuntimeFunctionCalllambda : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // Between 1 and 31 arguments are accepted. Outside that range an error event is
            // recorded and the invalid-value error is returned.
            if (arguments.NumArguments < 1 || arguments.NumArguments > 31)
            {
                context.RecordErrorEvent("wrong number of arguments to function CallLambda");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // PopArg runs before CallLambda receives the arguments object, so CallLambda sees the
            // collection as it stands after the callable was taken.
            var callableValueOrReference = context.DeepResolveToValue(arguments.PopArg());

            return LambdaHelper.CallLambda(context, callableValueOrReference, arguments);
        }
    } // RuntimeFunctionCalllambda (class)
}   // namespace
