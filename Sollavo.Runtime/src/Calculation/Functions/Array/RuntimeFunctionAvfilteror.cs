/*
 * Filters an array's rows with any-criterion logic. Call checks the argument count, then
 * Implementation resolves the first argument to an array, builds criteria from argument 1 onward,
 * marks each row that satisfies at least one criterion, and returns a view of those rows. An empty
 * first argument gives a sticky empty. A first argument that is not an array, or any criterion
 * that fails to build, gives the invalid-value error.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values.Arrays;
namespace Sollavo.Runtime.Calculation.Functions.Array
{
  /// <summary>
  /// Keeps the rows of the first argument where any criterion matches; needs at least three
  /// arguments, the array and one criterion pair.
  /// </summary>
  [FunctionMetadata(540)]
  public class RuntimeFunctionAvfilteror : IRuntimeFunction
  {
    public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
    {
      // Too few and too many arguments record the same error event and return the same error
      // value.
      if (arguments.NumArguments < 3 || arguments.NumArguments > 29)
      {
        context.RecordErrorEvent("wrong number of arguments to function AVFILTEROR");
        return Sollavo.Runtime.Calculation.Values.RuntimeValueProxy.RuntimeErrorInvalidValue;
      }
      return this.Implementation(context, arguments);
    }

    public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
    {
      bool isEmpty;
      IValueArray arg0 = ResolveArrayOrEmptyVisitor.Resolve(context, arguments.Arg0, out isEmpty);
      // Tested before the null check, so an empty input never becomes an error.
      if (isEmpty)
        return Sollavo.Runtime.Calculation.Values.RuntimeValueProxy.StickyEmpty;
      if (arg0 == null)
        return Sollavo.Runtime.Calculation.Values.RuntimeValueProxy.RuntimeErrorInvalidValue;
      bool hasError = false;
      List<KeyValuePair<int, List<ValueCriterion>>> argCriteriaList = ArrayRuntimeFunctionHelpers.GetFilterCriteria(arg0, context, arguments, 1, ref hasError);
      // One bad criterion fails the whole call rather than filtering with the others.
      if (hasError)
        return Sollavo.Runtime.Calculation.Values.RuntimeValueProxy.RuntimeErrorInvalidValue;
      // The per-row results become the indices of the rows that matched.
      IEnumerable<int> trueIndices = ArrayRuntimeFunctionHelpers.ConvertListOfBoolsToListOfIndices(ArrayRuntimeFunctionHelpers.ApplyCriteriaToArrayRows(arg0, context, argCriteriaList, CriteriaMode.Or), true);
      // A row view over the source array, so selected rows keep the source's columns and order.
      ArrayViewSelectRows array = new ArrayViewSelectRows(arg0, trueIndices, false);
      return Sollavo.Runtime.Calculation.Values.RuntimeValueProxy.Proxy.CreateValue(array);
    }
  }
}
