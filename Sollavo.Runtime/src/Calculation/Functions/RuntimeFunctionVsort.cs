/*
 * Checks the VSORT argument count in Call and, when it is between 1 and 30, passes the arguments
 * to Implementation, which returns HandleNotImplemented's result.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
  [FunctionMetadata(366)]
  public class RuntimeFunctionVsort : IRuntimeFunction
  {
    public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
    {
      // Counts outside 1..30 record an error event and return an invalid-value error without
      // calling Implementation.
      if (arguments.NumArguments < 1 || arguments.NumArguments > 30)
      {
        context.RecordErrorEvent("wrong number of arguments to function VSORT");
        return RuntimeValueProxy.RuntimeErrorInvalidValue;
      }

      return Implementation(context, arguments);
    }

    public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
    {
      return RuntimeValueProxy.HandleNotImplemented("VSORT not implemented");
    }
  }
} // Sollavo.Runtime.Calculation.Functions.RuntimeFunctionVsort
