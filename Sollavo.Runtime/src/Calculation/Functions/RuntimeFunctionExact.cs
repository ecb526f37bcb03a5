/*
 * Compares two text arguments for an exact match and returns a boolean. One text stage fills each
 * tuple slot before Implementation runs.
 */
using System;

using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Core.Collections;
using Sollavo.Core.Values;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.Calculation.Functions 
{
  [FunctionMetadata(117)]
  public class RuntimeFunctionExact : CurryText<Tuple<string, string>>, IRuntimeFunction
  {
    public RuntimeFunctionExact()
      : base(CurryArgument.Assign1Of2, CurryResult.InvalidValue<Tuple<string, string>>,
        _arg2Visitor)
    { }

    private static Variant Implementation(IRuntimeFunctionContext context, Tuple<string, string> state)
    {
      // The ordinal comparison matches code units exactly, so "abc" against "ABC" is false.
      return RuntimeValueProxy.Create(String.Equals(state.Item1, state.Item2, StringComparison.Ordinal));
    }

    /// <summary>
    /// This stage's fallback is the invalid-value error, so a call with only one argument fails.
    /// </summary>
    private static readonly ICurryingVisitor<Tuple<string, string>> _arg2Visitor
      = new CurryText<Tuple<string, string>>(CurryArgument.Assign2Of2, CurryResult.InvalidValue<Tuple<string, string>>,
          CurryVisitor.CalculatedReturn<Tuple<string, string>>(Implementation));
  }
}
