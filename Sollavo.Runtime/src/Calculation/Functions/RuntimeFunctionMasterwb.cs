/*
 * Implements the MASTERWB formula function as a stub: Call checks the argument count, and
 * Implementation always returns the not-implemented result.
 */
using Sollavo.Core.Values;
using System;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;

namespace Sollavo.Runtime.Calculation.Functions
{
  [FunctionMetadata(496)]
  public class RuntimeFunctionMasterwb : IRuntimeFunction
  {
    #region IRuntimeFunction Members

    public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
    {
      // Up to two arguments are accepted; a call with too many fails here before reaching the
      // not-implemented result.
      if (arguments.NumArguments > 2)
      {
        context.RecordErrorEvent("wrong number of arguments to function MASTERWB");
        return RuntimeValueProxy.RuntimeErrorInvalidValue;
      }
      return Implementation(context, arguments);
    }

    /// <summary>
    /// The arguments are never popped or resolved, so any values passed, even error values, give
    /// the same outcome.
    /// </summary>
    public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
    {
      // Zero, one or two arguments all end here.
      return RuntimeValueProxy.HandleNotImplemented("MASTERWB not implemented");
    }

    #endregion
  }
}
