/*
 * Implements AVFIRSTG: for each group number, it finds the first position in the group list
 * holding that number and selects that row from the arrays or columns in the remaining arguments.
 * An optional integer after the group list sets how many groups there are.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
  [FunctionMetadata(476)]
  public class RuntimeFunctionAvfirstg : IRuntimeFunction
  {
    public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
    {
      if (arguments.NumArguments < 2 || arguments.NumArguments > 30)
      {
        context.RecordErrorEvent("wrong number of arguments to function AVFIRSTG");
        return RuntimeValueProxy.RuntimeErrorInvalidValue;
      }
      return Implementation(context, arguments);
    }

    public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
    {
      IList<int> groups = ResolveIntegerList.Resolve1DVerticalArray(context, arguments.PopArg());
      if (groups == null)
        return RuntimeValueProxy.RuntimeErrorInvalidValue;

      int num = 0;
      // If the next argument resolves to an int, it becomes the group count and is consumed;
      // otherwise the count is the largest group number, or 0 for an empty list.
      var arg1 = ValueResolver.ResolveInt(context, arguments.Arg0);
      if (arg1.HasValue)
      {
        num = arg1.Value;
        arguments.PopArg();
      }
      else if (groups.Count > 0)
      {
        num = groups.Max();
      }

      IList<ArrayOrColumn> candidates = ArrayRuntimeFunctionHelpers.Flatten(ResolveArraysWithColumnsVisitor.Resolve(context, arguments, true));
      if (candidates == null)
        return RuntimeValueProxy.RuntimeErrorInvalidValue;

      int[] rows = new int[num];

      // Groups (2, 1, 2, 3) with a count of 3 give rows (2, 1, 4). Only the first occurrence of
      // each group counts, numbers outside 1 to the count are ignored, and a group that never
      // occurs leaves 0.
      for (int i = 0; i < groups.Count; i++)
      {
        int group = groups[i];
        if (group > 0 && group <= num && rows[group - 1] == 0)
          rows[group - 1] = i + 1;
      }

      ArrayViewSelectRows array = new ArrayViewSelectRows(ArrayRuntimeFunctionHelpers.AsSingleArray(candidates), rows, true);

      return RuntimeValueProxy.Proxy.CreateValue(array);
    }
  }
}
