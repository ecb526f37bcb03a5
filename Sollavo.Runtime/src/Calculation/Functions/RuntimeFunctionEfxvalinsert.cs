/*
 * Builds an INSERT marker comment from an id and up to two integers. The constructor's text stage
 * fills the id, then two integer stages fill the start and end positions. Each stage carries the
 * handler for stopping there, and every handler calls CreateXml with the number of arguments
 * given.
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
  [FunctionMetadata(1033)]
  public class RuntimeFunctionEfxvalinsert : CurryText<Tuple<string, int, int>>, IRuntimeFunction
  {
    public RuntimeFunctionEfxvalinsert()
      : base(CurryArgument.Assign1Of3<string, int, int>, CurryResult.InvalidValue<Tuple<string, int, int>>,
        _arg2Visitor)
    { }

    private static Variant ImplementationFor3Args(IRuntimeFunctionContext context, Tuple<string, int, int> state)
    {
      return CreateXml(context, state, 3);
    }

    private static Variant ImplementationFor2Args(IRuntimeFunctionContext context, Tuple<string, int, int> state)
    {
      return CreateXml(context, state, 2);
    }

    private static Variant ImplementationFor1Arg(IRuntimeFunctionContext context, Tuple<string, int, int> state)
    {
      return CreateXml(context, state, 1);
    }

    private static Variant CreateXml(IRuntimeFunctionContext context, Tuple<string, int, int> state, int argCount)
    {
      string idString = state.Item1;
      if (String.IsNullOrEmpty(idString)) { return RuntimeValueProxy.RuntimeErrorInvalidValue; }
      // The argument count, not the integer values, decides what is written, so an explicitly
      // given 0 still appears in the output.
      if (argCount < 1 || argCount > 4) { return RuntimeValueProxy.RuntimeErrorInvalidValue; }
      int insertStartPosition = state.Item2;  // always 0 if argument isn't given at all
      int insertEndPosition = state.Item3;    // always 0 if argument isn't given at all

      StringBuilder sb = new StringBuilder();
      sb.Append("<!--INSERT: ");
      sb.Append(idString);

      // With one argument the result is "<!--INSERT: id-->", with two it is "<!--INSERT: id
      // INSTANCE:5-->", and with three it is "<!--INSERT: id RANGE:2-7-->". A null or empty id
      // yields the invalid-value error before any text is built.
      if (argCount > 1)
      {
        if (argCount > 2)
        {
          // RANGE requires two arguments
          sb.Append(String.Format(" RANGE:{0}-{1}", insertStartPosition, insertEndPosition));
        }
        else
        {
          sb.Append(String.Format(" INSTANCE:{0}", insertStartPosition));
        }
      }

      sb.Append("-->");

      return RuntimeValueProxy.Create(sb.ToString());
    }

    /// <summary>
    /// This field must stay above _arg2Visitor, whose static initializer reads it; in the other
    /// order it would capture null.
    /// </summary>
    private static readonly ICurryingVisitor<Tuple<string, int, int>> _arg3Visitor
      = new CurryInt<Tuple<string, int, int>>(CurryArgument.Assign3Of3<string, int, int>,
          ImplementationFor2Args, CurryVisitor.CalculatedReturn<Tuple<string, int, int>>(ImplementationFor3Args));

    private static readonly ICurryingVisitor<Tuple<string, int, int>> _arg2Visitor
      = new CurryInt<Tuple<string, int, int>>(CurryArgument.Assign2Of3<string, int, int>, ImplementationFor1Arg,
          _arg3Visitor);
  }
}
