/*
 * Registers a two-argument function: Call checks that exactly two arguments were supplied, records
 * an error event and returns the invalid-value runtime error otherwise, and passes both arguments
 * on to Implementation.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions;

[FunctionMetadata(1023)]
public class RuntimeFunctionApplymatch : IRuntimeFunction
{
    public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
    {
      if (arguments.NumArguments != 2)
      {
        context.RecordErrorEvent("wrong number of arguments to function ApplyMatch");
        return RuntimeValueProxy.RuntimeErrorInvalidValue;
      }

      return Implementation(context, arguments.Arg0, arguments.Arg1);
    }

    public Variant Implementation(IRuntimeFunctionContext context, Variant value, Variant match)
    {
      return RuntimeValueProxy.HandleNotImplemented("ApplyMatch not implemented");
    }
}
