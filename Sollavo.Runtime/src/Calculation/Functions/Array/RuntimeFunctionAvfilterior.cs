/*
 * Implements AVFILTERIOR, which matches AVFILTERI except that the per-criterion results for each
 * row are combined with CriteriaMode.Or instead of And. The first argument is resolved to an
 * array, and criteria are read from argument 1 onward. The result is a new array of the matching
 * row indices, with row associations back to the source array. StickyEmpty is returned for empty
 * input. The invalid-value error is returned for a non-array first argument or a criterion error.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
    [FunctionMetadata(541)]
    public class RuntimeFunctionAvfilterior : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments < 1)
            {
                context.RecordErrorEvent("wrong number of arguments to function AVFILTERIOR");
                return Sollavo.Runtime.Calculation.Values.RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            if (arguments.NumArguments > 29)
            {
                context.RecordErrorEvent("wrong number of arguments to function AVFILTERIOR");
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
            // These early returns give the same outcomes for a null array and for hasError as the
            // nested checks in AVFILTERI.
            if (arg0 == null)
                return Sollavo.Runtime.Calculation.Values.RuntimeValueProxy.RuntimeErrorInvalidValue;
            bool hasError = false;
            List<KeyValuePair<int, List<ValueCriterion>>> argCriteriaList = ArrayRuntimeFunctionHelpers.GetFilterCriteria(arg0, context, arguments, 1, ref hasError);
            if (hasError)
                return Sollavo.Runtime.Calculation.Values.RuntimeValueProxy.RuntimeErrorInvalidValue;
            var trueIndices = ArrayRuntimeFunctionHelpers.ConvertListOfBoolsToListOfIndices(ArrayRuntimeFunctionHelpers.ApplyCriteriaToArrayRows(arg0, context, argCriteriaList, CriteriaMode.Or), true);
            // One value is created per matching row index, so no match yields an empty array.
            List<Variant> values = RuntimeRawValueFactoryExtensions.CreateValues(Sollavo.Runtime.Calculation.Values.RuntimeValueProxy.Proxy, trueIndices).ToList<Variant>();
            CalcValueArray calcValueArray = new CalcValueArray(values, true);
            List<int> matchingRows = trueIndices.ToList<int>();
            // The mapping is 1-based: result row i links to source row matchingRows[i - 1], and
            // its size is the match count.
            MappedRowAssociations mappedRowAssociations = new MappedRowAssociations(arg0, i => matchingRows[i - 1], matchingRows.Count);
            calcValueArray.SetRowAssociationSource(mappedRowAssociations);
            return Sollavo.Runtime.Calculation.Values.RuntimeValueProxy.Proxy.CreateValue(calcValueArray);
        }
    }
}
