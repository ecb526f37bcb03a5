/*
 * Converts text to lower case through the shared text-currying base, mapping input that cannot be
 * resolved as text to an invalid value.
 */
using System;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;

namespace Sollavo.Runtime.Calculation.Functions
{
  [FunctionMetadata(112)]
  public class RuntimeFunctionLower : CurryText<string>, IRuntimeFunction
  {
    public RuntimeFunctionLower()
      : base(ProcessText, CurryResult.InvalidValue<string>, CurryVisitor<string>.SimpleReturn)
    {
    }

    public static string ProcessText(IRuntimeFunctionContext context, string state, string value)
    {
      // Invariant culture keeps the result independent of regional settings, so "I" always becomes
      // "i", even under a Turkish culture.
      return value.ToLowerInvariant();
    }
  }
}
