/*
 * Accepts zero or one argument and then reports the function as not implemented, passing a message
 * to the shared not-implemented handler instead of computing a value.
 */
using Sollavo.Core.Values;
using System;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;

namespace Sollavo.Runtime.Calculation.Functions
{
  [FunctionMetadata(536)]
  public class RuntimeFunctionMastername : IRuntimeFunction
  {
    #region IRuntimeFunction Members

    public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
    {
      // Only an upper bound is enforced, so a call with no arguments also reaches Implementation.
      if (arguments.NumArguments > 1)
      {
        context.RecordErrorEvent("wrong number of arguments to function MASTERNAME");
        return RuntimeValueProxy.RuntimeErrorInvalidValue;
      }
      return Implementation(context, arguments);
    }

    public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
    {
      // The arguments are never read; the result is whatever the handler returns.
      return RuntimeValueProxy.HandleNotImplemented("MASTERNAME not implemented");
    }

    #endregion
  }
}
