/*
 * Produces an END marker comment from one text argument. A single text stage passes that argument
 * to CreateXml, which produces the result.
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
  [FunctionMetadata(1032)]
  public class RuntimeFunctionEfxvalend : CurryText<string>, IRuntimeFunction
  {
    public RuntimeFunctionEfxvalend()
      : base(CurryArgument.Assign<string>, CurryResult.InvalidValue<string>,
        CurryVisitor.CalculatedReturn<string>(CreateXml))
    { }

    private static Variant CreateXml(IRuntimeFunctionContext context, string tagName)
    {
      // A null or empty name yields the invalid-value error; otherwise a name such as "row"
      // becomes "<!--END row-->".
      if (String.IsNullOrEmpty(tagName)) { return RuntimeValueProxy.RuntimeErrorInvalidValue; }
      return RuntimeValueProxy.Create("<!--END " + tagName + "-->");
    }
  }
}
