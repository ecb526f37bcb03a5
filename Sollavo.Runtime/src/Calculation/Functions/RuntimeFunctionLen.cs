/*
 * Implements a text-length function by passing the text-resolving currying base a delegate that
 * returns the character count, with invalid input mapped to an invalid-value result.
 */
using System;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
  [FunctionMetadata(32)]
  public class RuntimeFunctionLen : CurryText<int>, IRuntimeFunction
  {
    public RuntimeFunctionLen()
      : base(LenImpl, CurryResult.InvalidValue<int>, CurryVisitor<int>.SimpleReturn)
    {
    }

    /// <summary>
    /// The int parameter is the unused state slot of the currying delegate; the count is in UTF-16
    /// chars.
    /// </summary>
    private static int LenImpl(IRuntimeFunctionContext context, int arg1, string arg2)
    {
      return arg2.Length;
    }
  }
}
