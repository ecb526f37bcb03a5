/*
 * Builds a START marker comment from a tag name plus up to three further arguments: a flag, an
 * instance number and a last index. A text stage fills the name, then a bool stage and two integer
 * stages fill the rest. Each stage names the handler for stopping there, and all handlers call
 * CreateXml with the number of arguments given.
 */
using System;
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
  [FunctionMetadata(1031)]
  public class RuntimeFunctionEfxvalstart : CurryText<Tuple<string, bool, int, int>>, IRuntimeFunction
  {
    private const string Start = "<!--START ";
    private const string SkipFlag = "SKIP ";
    private const string Instance = " INSTANCE:{0}";
    private const string Last = " LAST:{0}";
    private const string End = "-->";

    public RuntimeFunctionEfxvalstart()
      : base(CurryArgument.Assign1Of4<string, bool, int, int>, CurryResult.InvalidValue<Tuple<string, bool, int, int>>,
        _arg2Visitor)
    { }

    private static Variant Implementation(IRuntimeFunctionContext context, Tuple<string, bool, int, int> state)
    {
      return CreateXml(context, state, 4);
    }

    private static Variant ImplementationFor3Args(IRuntimeFunctionContext context, Tuple<string, bool, int, int> state)
    {
      return CreateXml(context, state, 3);
    }

    private static Variant ImplementationFor2Args(IRuntimeFunctionContext context, Tuple<string, bool, int, int> state)
    {
      return CreateXml(context, state, 2);
    }

    private static Variant ImplementationFor1Arg(IRuntimeFunctionContext context, Tuple<string, bool, int, int> state)
    {
      return CreateXml(context, state, 1);
    }

    /// <summary>
    /// These fields are declared from the last stage back, because each initializer reads the field
    /// declared before it and static initializers run in textual order.
    /// </summary>
    private static readonly ICurryingVisitor<Tuple<string, bool, int, int>> _arg4Visitor
      = new CurryInt<Tuple<string, bool, int, int>>(CurryArgument.Assign4Of4<string, bool, int, int>,
          ImplementationFor3Args, CurryVisitor.CalculatedReturn<Tuple<string, bool, int, int>>(Implementation));

    private static readonly ICurryingVisitor<Tuple<string, bool, int, int>> _arg3Visitor
      = new CurryInt<Tuple<string, bool, int, int>>(CurryArgument.Assign3Of4<string, bool, int, int>,
          ImplementationFor2Args, _arg4Visitor);

    private static readonly ICurryingVisitor<Tuple<string, bool, int, int>> _arg2Visitor
      = new CurryBool<Tuple<string, bool, int, int>>(CurryArgument.Assign2Of4<string, bool, int, int>,
          ImplementationFor1Arg, _arg3Visitor);

    private static Variant CreateXml(IRuntimeFunctionContext context, Tuple<string, bool, int, int> state, int argCount)
    {
      string tagName = state.Item1;
      // A null or empty tag name yields the invalid-value error.
      if (String.IsNullOrEmpty(tagName)) { return RuntimeValueProxy.RuntimeErrorInvalidValue; }
      if (argCount < 1 || argCount > 4) { return RuntimeValueProxy.RuntimeErrorInvalidValue; }
      // The flag is inverted, so SKIP is written only when a second argument is given and is
      // false.
      bool isSkip = !state.Item2;
      int expectInstance = state.Item3;
      int lastIndex = state.Item4;

      StringBuilder sb = new StringBuilder();
      sb.Append(Start);

      // Checking argCount keeps SKIP out when no flag argument was supplied, whatever the slot
      // holds.
      if (argCount > 1)
      {
        if (isSkip)
        {
          sb.Append(SkipFlag);
        }
      }
      sb.Append(tagName);
      if (argCount > 2)
      {
        sb.Append(String.Format(Instance, expectInstance));
      }
      // For example, ("row", false, 3, 9) yields "<!--START SKIP row INSTANCE:3 LAST:9-->", and
      // ("row", true) yields "<!--START row-->"; SKIP always comes before the name.
      if (argCount > 3)
      {
        sb.Append(String.Format(Last, lastIndex));
      }
      sb.Append(End);
      return RuntimeValueProxy.Create(sb.ToString());
    }
  }
}
