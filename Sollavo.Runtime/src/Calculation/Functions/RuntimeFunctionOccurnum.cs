/*
 * Finds the 1-based position of the nth occurrence of one text inside another and returns 0 when
 * there are fewer occurrences. Chained currying visitors resolve the arguments in order. The base
 * takes the text to find, _arg2Visitor the text searched and _arg3Visitor the occurrence number,
 * each filling one tuple slot before the last calls Implementation.
 */
using System;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
  [FunctionMetadata(365)]
  public class RuntimeFunctionOccurnum : CurryTextSpecial<Tuple<string, string, int>>, IRuntimeFunction
  {
    public RuntimeFunctionOccurnum()
      : base(CurryArgument.Assign1Of3, CurryResult.InvalidValue<Tuple<string, string, int>>, _arg2Visitor)
    {
    }

    private static Variant Implementation(IRuntimeFunctionContext context, Tuple<string, string, int> state)
    {
      string theToBeFound = state.Item1;
      string theActualString = state.Item2;
      int theOccurrences = state.Item3;

      // Occurrence numbers of 0 or below are invalid.
      if (theOccurrences <= 0)
        return RuntimeValueProxy.RuntimeErrorInvalidValue;

      int currentIndex = 0;
      // Each search starts one past the previous match start, so overlapping matches count: the
      // 2nd "aa" in "aaa" is found at index 0 and then 1, giving 2.
      do
      {
        currentIndex = theActualString.IndexOf(theToBeFound, currentIndex);
        if (currentIndex == -1)
        {
          // Running out of matches before the count reaches zero reports 0.
          currentIndex = 0;
          break;
        }
        // Turns the 0-based index into the 1-based answer, which is also the start of the next
        // search.
        ++currentIndex;
        --theOccurrences;
      }
      while (theOccurrences != 0);

      return RuntimeValueProxy.Create(currentIndex);
    }

    /// <summary>
    /// Declared before _arg2Visitor because static initialisers run in textual order and
    /// _arg2Visitor captures this field.
    /// </summary>
    private static readonly ICurryingVisitor<Tuple<string, string, int>> _arg3Visitor =
                              new CurryIntSpecial<Tuple<string, string, int>>(
                                    CurryArgument.Assign3Of3,
                                    CurryResult.InvalidValue,
                                    CurryVisitor.CalculatedReturn<Tuple<string, string, int>>(Implementation)
                              );

    private static readonly ICurryingVisitor<Tuple<string, string, int>> _arg2Visitor =
                              new CurryTextSpecial<Tuple<string, string, int>>(
                                    CurryArgument.Assign2Of3,
                                    CurryResult.InvalidValue,
                                    _arg3Visitor
                              );
  }
}
