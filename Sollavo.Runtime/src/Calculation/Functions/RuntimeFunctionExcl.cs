/*
 * Filters a text down to the printable characters that are either outside a stop set or inside an
 * include set. Text stages fill the source and stop strings, and an optional third stage fills the
 * include string. Both the two- and three-argument paths end in Implementation.
 */
using System;
using System.Linq;
using System.Text;

using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Core.Collections;
using Sollavo.Core.Values;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.Calculation.Functions 
{
  [FunctionMetadata(352)]
  public class RuntimeFunctionExcl : CurryText<Tuple<string, string, string>>, IRuntimeFunction
  {
    public RuntimeFunctionExcl()
      : base(CurryArgument.Assign1Of3, CurryResult.InvalidValue<Tuple<string, string, string>>,
        _arg2Visitor)
    { }

    private static Variant Implementation(IRuntimeFunctionContext context, Tuple<string, string, string> state)
    {
      string sourceString = state.Item1;
      // Both sets pass through CalculationStringHelpers.ExpandRangeString before lookup. A missing
      // include string becomes empty, so no stop character is kept back.
      string stopString = CalculationStringHelpers.ExpandRangeString(state.Item2, false);
      string includeString = CalculationStringHelpers.ExpandRangeString(state.Item3 ?? String.Empty, false);
      StringBuilder sb = new StringBuilder();

      for (int i = 0; i < sourceString.Length; i++)
      {
        char currentChar = sourceString[i];
        bool isInStopString = stopString.IndexOf(currentChar) > -1;
        bool isInIncludeString = includeString.IndexOf(currentChar) > -1;
        // keep printable characters that are not in the stop string or are in the include string
        if ((!isInStopString || isInIncludeString) && ExcelStringHelpers.IsPrint(currentChar))
        {
          sb.Append(currentChar);
        }
      }

      return RuntimeValueProxy.Create(sb.ToString());
    }

    /// <summary>
    /// This handler is used when the arguments stop after the stop string; a one-argument call gets
    /// the second stage's invalid-value fallback instead.
    /// </summary>
    private static Variant ImplementationFor2Args(IRuntimeFunctionContext context, Tuple<string, string, string> state)
    {
      return Implementation(context, Tuple.Create(state.Item1, state.Item2, (string)null));
    }

    /// <summary>
    /// This field is declared above _arg2Visitor because that field's initializer reads it and
    /// static fields initialize in textual order.
    /// </summary>
    private static readonly ICurryingVisitor<Tuple<string, string, string>> _arg3Visitor
      = new CurryTextSpecial<Tuple<string, string, string>>(CurryArgument.Assign3Of3, ImplementationFor2Args,
          CurryVisitor.CalculatedReturn<Tuple<string, string, string>>(Implementation));

    private static readonly ICurryingVisitor<Tuple<string, string, string>> _arg2Visitor
      = new CurryText<Tuple<string, string, string>>(CurryArgument.Assign2Of3, CurryResult.InvalidValue<Tuple<string, string, string>>,
          _arg3Visitor);
  }
}
