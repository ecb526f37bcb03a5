/*
 * Implements AVFILTER: it resolves the first argument to an array, builds filter criteria from the
 * remaining arguments, and returns a row-selection view over the source holding the rows that
 * pass. Empty input produces StickyEmpty. A non-array first argument or a criterion error produces
 * the invalid-value error.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
    [FunctionMetadata(382)]
    public class RuntimeFunctionAvfilter : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // Three to 29 arguments are accepted, and both bounds are reported through
            // RecordErrorEvent; AVFILTERI and AVFILTERIOR need only one.
            if (arguments.NumArguments < 3)
            {
                context.RecordErrorEvent("wrong number of arguments to function AVFILTER");
                return Sollavo.Runtime.Calculation.Values.RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            if (arguments.NumArguments > 29)
            {
                context.RecordErrorEvent("wrong number of arguments to function AVFILTER");
                return Sollavo.Runtime.Calculation.Values.RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            bool isEmpty;
            IValueArray arg0 = ResolveArrayOrEmptyVisitor.Resolve(context, arguments.Arg0, out isEmpty);
            if (isEmpty)
                return Sollavo.Runtime.Calculation.Values.RuntimeValueProxy.StickyEmpty;
            if (arg0 != null)
            {
                bool hasError = false;
                // Criteria are read from argument index 1 onward because index 0 is the array
                // itself; hasError is set by reference and checked right after.
                List<KeyValuePair<int, List<ValueCriterion>>> argCriteriaList = ArrayRuntimeFunctionHelpers.GetFilterCriteria(arg0, context, arguments, 1, ref hasError);
                if (!hasError)
                {
                    // Per-row criterion results are combined with CriteriaMode.And, then the true
                    // flags are turned into the row indices that are kept.
                    IEnumerable<int> trueIndices = ArrayRuntimeFunctionHelpers.ConvertListOfBoolsToListOfIndices(ArrayRuntimeFunctionHelpers.ApplyCriteriaToArrayRows(arg0, context, argCriteriaList, CriteriaMode.And), true);
                    // Unlike AVFILTERI, the matching rows themselves are returned, selected from
                    // arg0, rather than their indices.
                    ArrayViewSelectRows arrayViewSelectRows = new ArrayViewSelectRows(arg0, trueIndices, false);
                    return Sollavo.Runtime.Calculation.Values.RuntimeValueProxy.Proxy.CreateValue(arrayViewSelectRows);
                }
            }
            return Sollavo.Runtime.Calculation.Values.RuntimeValueProxy.RuntimeErrorInvalidValue;
        }
    }
}
