/*
 * Implements a two-argument function that calls a lambda with one value; Call rejects any other
 * argument count by recording an error event and returning the invalid-value error.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions;

[FunctionMetadata(1019)]
public class RuntimeFunctionApplylambda : IRuntimeFunction
{
    public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
    {
      if (arguments.NumArguments != 2)
      {
        context.RecordErrorEvent("wrong number of arguments to function ApplyLambda");
        return RuntimeValueProxy.RuntimeErrorInvalidValue;
      }

      return Implementation(context, arguments.Arg0, arguments.Arg1);
    }

    public Variant Implementation(IRuntimeFunctionContext context, Variant value, Variant lambda)
    {
      // Both arguments are deep-resolved first so references reach the call as plain values, and
      // the value is passed as a one-element argument array.
      value = context.DeepResolveToValue(value);
      lambda = context.DeepResolveToValue(lambda);
      return LambdaHelper.CallLambda(context, lambda, new[] { value });
    }
}
