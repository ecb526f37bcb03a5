/*
 * Builds a FriendlyName marker comment from one to three arguments. The first is text, the second
 * may be text or a range whose sheet name is used, and the third is text. Each stage of the static
 * visitor chain fills one tuple slot and names the handler used when the arguments stop there.
 * Every handler ends in ImplementationFor3Args, with the unfilled slots set to empty.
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
  [FunctionMetadata(1036)]
  public class RuntimeFunctionEfxvalfriend : CurryText<Tuple<string, string, string>>, IRuntimeFunction
  {
    private const string XmlPrefix = "<!--FriendlyName:";
    private const string XmlSuffix = "-->";

    public RuntimeFunctionEfxvalfriend()
      : base(CurryArgument.Assign1Of3, CurryResult.InvalidValue<Tuple<string, string, string>>,
        _afterFirstArgVisitor)
    { }

    private static Tuple<string, string, string> ProcessRangeArg(IRuntimeFunctionContext context,
      Tuple<string, string, string> state, ISheet sheet, MatrixRange range)
    {
      // For a range argument, only the owning sheet's name is stored in the second slot, and the
      // third slot is reset to empty.
      return Tuple.Create(state.Item1, sheet.Name, String.Empty);
    }

    private static Variant ImplementationFor3Args(IRuntimeFunctionContext context, Tuple<string, string, string> state)
    {
      StringBuilder sb = new StringBuilder();
      bool implicit1 = true;

      sb.Append(XmlPrefix);
      if (!String.IsNullOrEmpty(state.Item1)){ sb.Append(state.Item1); }
      if (!String.IsNullOrEmpty(state.Item2)) { implicit1 = false;  sb.Append(":" + state.Item2); }
      if (!String.IsNullOrEmpty(state.Item3))
      {
        // The third part is joined with "-" after a second part and with ":" otherwise. So
        // ("Total","Sheet1","A") gives "<!--FriendlyName:Total:Sheet1-A-->", while
        // ("Total","","A") gives "<!--FriendlyName:Total:A-->".
        string delim = implicit1 ? ":" : "-";
        sb.Append(delim + state.Item3);
      }
      sb.Append(XmlSuffix);

      return RuntimeValueProxy.Create(sb.ToString());
    }

    private static Variant ImplementationFor2Args(IRuntimeFunctionContext context, Tuple<string, string, string> state)
    {
      return ImplementationFor3Args(context, Tuple.Create(state.Item1, state.Item2, String.Empty));
    }

    private static Variant ImplementationFor1Arg(IRuntimeFunctionContext context, Tuple<string, string, string> state)
    {
      return ImplementationFor3Args(context, Tuple.Create(state.Item1, String.Empty, String.Empty));
    }

    /// <summary>
    /// This field is declared before _afterFirstArgVisitor because static initializers run in
    /// textual order and that field reads this one; swapping them would hand it null.
    /// </summary>
    private static readonly ICurryingVisitor<Tuple<string, string, string>> _afterSecondArgVisitor
      = new CurryText<Tuple<string, string, string>>(CurryArgument.Assign3Of3, ImplementationFor2Args,
        CurryVisitor.CalculatedReturn<Tuple<string, string, string>>(ImplementationFor3Args));

    private static readonly ICurryingVisitor<Tuple<string, string, string>> _afterFirstArgVisitor
      = new CurryRangeOrText<Tuple<string, string, string>>(ProcessRangeArg,
          CurryArgument.Assign2Of3, ImplementationFor1Arg, _afterSecondArgVisitor);
  }
}
