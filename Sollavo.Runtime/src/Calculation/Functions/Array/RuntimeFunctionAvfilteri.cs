/*
 * Implements AVFILTERI. It applies the same And-combined filter criteria as AVFILTER to the array
 * in the first argument. Instead of the matching rows, it returns a new array built from the
 * matching row indices. That array is linked back to the source through MappedRowAssociations, so
 * each result row stays associated with the source row it came from. Empty input gives
 * StickyEmpty. A non-array first argument or a criterion error gives the invalid-value error.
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
    [FunctionMetadata(384)]
    public class RuntimeFunctionAvfilteri : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // Only the array argument is required, so 1 to 29 arguments are accepted, a lower
            // minimum than AVFILTER's three.
            if (arguments.NumArguments < 1)
            {
                context.RecordErrorEvent("wrong number of arguments to function AVFILTERI");
                return Sollavo.Runtime.Calculation.Values.RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            if (arguments.NumArguments > 29)
            {
                context.RecordErrorEvent("wrong number of arguments to function AVFILTERI");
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
                List<KeyValuePair<int, List<ValueCriterion>>> argCriteriaList = ArrayRuntimeFunctionHelpers.GetFilterCriteria(arg0, context, arguments, 1, ref hasError);
                if (!hasError)
                {
                    IEnumerable<int> trueIndices = ArrayRuntimeFunctionHelpers.ConvertListOfBoolsToListOfIndices(ArrayRuntimeFunctionHelpers.ApplyCriteriaToArrayRows(arg0, context, argCriteriaList, CriteriaMode.And), true);
                    // One value is created per matching row index; the row contents of arg0 are
                    // not copied into the result.
                    List<Variant> values = RuntimeRawValueFactoryExtensions.CreateValues(Sollavo.Runtime.Calculation.Values.RuntimeValueProxy.Proxy, trueIndices).ToList<Variant>();
                    CalcValueArray calcValueArray = new CalcValueArray(values, true);
                    // The indices are materialised into a list so the association lambda can index
                    // into it and its Count can size the mapping.
                    List<int> matchingRows = trueIndices.ToList<int>();
                    // Result row i maps back to source row matchingRows[i - 1], so the row mapping is
                    // 1-based; with matches {2, 5}, result row 2 is linked to source row 5.
                    MappedRowAssociations mappedRowAssociations = new MappedRowAssociations(arg0, i => matchingRows[i - 1], matchingRows.Count);
                    calcValueArray.SetRowAssociationSource(mappedRowAssociations);
                    return Sollavo.Runtime.Calculation.Values.RuntimeValueProxy.Proxy.CreateValue(calcValueArray);
                }
            }
            return Sollavo.Runtime.Calculation.Values.RuntimeValueProxy.RuntimeErrorInvalidValue;
        }
    }
}
