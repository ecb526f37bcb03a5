/*
 * Extracts a substring from text, a 1-based start and a character count. Three chained currying
 * visitors resolve the arguments in order, each storing its value in one tuple slot. The base
 * resolves the text, _arg2Visitor the start and _arg3Visitor the count, and the last visitor calls
 * Implementation with the filled tuple. Failed resolution at any step yields an invalid value.
 */
using System;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
  [FunctionMetadata(31)]
  public class RuntimeFunctionMid : CurryText<Tuple<string, int, int>>, IRuntimeFunction
  {
    /// <summary>
    /// _arg3Visitor is declared before _arg2Visitor because static initialisers run in textual
    /// order; swapping the two fields would leave _arg2Visitor holding a null next step.
    /// </summary>
    public RuntimeFunctionMid()
      : base(CurryArgument.Assign1Of3, CurryResult.InvalidValue<Tuple<string, int, int>>, _arg2Visitor)
    {
    }

    private static Variant Implementation(IRuntimeFunctionContext context, Tuple<string, int, int> state)
    {
      string theString = state.Item1;
      // Converts the 1-based start to a 0-based index.
      int theStart = state.Item2 - 1;
      // For MID("hello", 2, 3) the index is 1 and min(4, 3) = 3, giving "ell"; a start past the
      // end makes this negative.
      int charsToCopy = Math.Min(theString.Length - theStart, state.Item3);

      // A start below 1 is invalid.
      if (theStart < 0)
        return RuntimeValueProxy.RuntimeErrorInvalidValue;

      // A start past the end or a count below 1 gives an empty string rather than an error, e.g.
      // MID("hi", 5, 2).
      if (charsToCopy < 1)
        return RuntimeValueProxy.EmptyString;
      else
        return RuntimeValueProxy.Proxy.CreateValue(theString.Substring(theStart, charsToCopy));
    }

    // visitor for arg 3.
    private static readonly ICurryingVisitor<Tuple<string, int, int>> _arg3Visitor = new CurryInt<Tuple<string, int, int>>(
                              CurryArgument.Assign3Of3,
                              CurryResult.InvalidValue,
                              CurryVisitor.CalculatedReturn<Tuple<string, int, int>>(Implementation)
                              );

    // visitor for arg 2.
    private static readonly ICurryingVisitor<Tuple<string, int, int>> _arg2Visitor = new CurryInt<Tuple<string, int, int>>(
                              CurryArgument.Assign2Of3,
                              CurryResult.InvalidValue,
                              _arg3Visitor
                              );
  }
}
