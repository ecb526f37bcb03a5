/*
 * Implements AVFIRST: it returns a row-selection view over the array in the first argument. The
 * view holds the first row, or, with a second argument, the first N rows capped at the row count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
namespace Sollavo.Runtime.Calculation.Functions.Array
{
  [FunctionMetadata(413)]
  public class RuntimeFunctionAvfirst : IRuntimeFunction
  {
    public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
    {
      if (arguments.NumArguments < 1 || arguments.NumArguments > 2)
      {
        context.RecordErrorEvent("wrong number of arguments to function AVFIRST");
        return RuntimeValueProxy.RuntimeErrorInvalidValue;
      }
      return this.Implementation(context, arguments);
    }

    public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
    {
      // The count is captured before the arguments are popped, so the checks below use the count
      // that was passed in.
      int numArguments = arguments.NumArguments;
      IValueArray array = ResolveArrayVisitor.Resolve(context, arguments.PopArg());
      int rowLimit = numArguments < 2
          ? -1
          : (int) (ResolveDoubleVisitor.Resolve(context, arguments.PopArg()) ?? -1.0);
      if (array == null || numArguments == 2 && rowLimit < 0 || numArguments > 2)
        return RuntimeValueProxy.RuntimeErrorInvalidValue;
      if (array.NumRows == 0)
        return RuntimeValueProxy.Proxy.CreateValue(new ArrayViewSelectRows(array, Enumerable.Empty<int>(), false));
      if (numArguments == 1)
        return RuntimeValueProxy.Proxy.CreateValue(new ArrayViewSelectRows(array, new[] { 1 }, false));
      // With 10 rows, a limit of 3 selects rows 1 to 3, a limit of 0 selects none, and a limit of
      // 50 stops at 10.
      int rowCount = Math.Min(array.NumRows, rowLimit);
      IEnumerable<int> rowsToSelect = Enumerable.Range(1, rowCount);

      return RuntimeValueProxy.Proxy.CreateValue(new ArrayViewSelectRows(array, rowsToSelect, false));
    }
  }
}
