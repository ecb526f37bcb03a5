/*
 * Builds an XML opening tag from any number of text arguments. StartState begins with an empty
 * persistent stack, HandleNextString pushes each argument, and the repeating visitor keeps
 * accepting more arguments. CreateXml then renders the stack in the order the arguments were
 * pushed.
 */
using System;
using System.Text;
using System.Linq;

using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Core.Collections;
using Sollavo.Core.Values;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.Calculation.Functions 
{
  [FunctionMetadata(1034)]
  public class RuntimeFunctionEfxvalopen : CurryText<PersistentStack<string>>, IRuntimeFunction
  {
    public RuntimeFunctionEfxvalopen()
      : base(HandleNextString, CreateXml, CurryVisitor<PersistentStack<string>>.Repeat)
    { }

    public override CurryState<PersistentStack<string>> StartState()
    {
      return CurryState.Create(PersistentStack<string>.Empty, this);
    }

    private static PersistentStack<string> HandleNextString(IRuntimeFunctionContext context,
      PersistentStack<string> arg1, string arg2)
    {
      // Null arguments are stored as empty strings, so later steps never see null.
      return arg1.Push(String.IsNullOrEmpty(arg2) ? String.Empty : arg2);
    }

    private static Variant CreateXml(IRuntimeFunctionContext context, PersistentStack<string> state)
    {
      string[] attributes = state.ToFifoArray();
      // A call with no arguments at all yields the invalid-value error.
      if (attributes.Length < 1) { return RuntimeValueProxy.RuntimeErrorInvalidValue; }
      StringBuilder sb = new StringBuilder();
      sb.Append("<" + attributes[0]);
      // The first argument is used as the tag name as given. Each later one passes through
      // ExcelStringHelpers.ParseAttribute and is added after a space only if that returns
      // non-empty text.
      foreach (string attr in attributes.Skip(1))
      {
        string inner = ExcelStringHelpers.ParseAttribute(attr);
        if (!String.IsNullOrEmpty(inner))
        {
          sb.Append(" ");
          sb.Append(inner);
        }
      }
      sb.Append(">");

      return RuntimeValueProxy.Create(sb.ToString());
    }
  }
}
