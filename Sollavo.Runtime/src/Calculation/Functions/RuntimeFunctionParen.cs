using System;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
  [FunctionMetadata(1028)]
  public class RuntimeFunctionParen : IRuntimeFunction
  {
    #region IRuntimeFunction Members

    public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
    {
      // There is only one argument that is being passed, and it is a list, the function doesn't exist, and shouldn't be
      // operated on, this is how sets are defined in the runtime. (eg 1,2,3)
      if (arguments.NumArguments != 1)
      {
        context.RecordErrorEvent("wrong number of arguments to function Paren");
        return RuntimeValueProxy.RuntimeErrorInvalidValue;
      }
      return Implementation(context, arguments.Arg0);
    }

    /// <summary>
    /// Returns the argument as is, with no resolving or error handling.
    /// </summary>
    public Variant Implementation(IRuntimeFunctionContext context, Variant Arg)
    {
      // Send back what has been sent in, without processing at all
      return Arg;
    }

    #endregion
  }
}
