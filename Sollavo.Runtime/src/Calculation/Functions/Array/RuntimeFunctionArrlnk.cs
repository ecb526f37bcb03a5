/*
 * Joins ranges side by side into one array with a named column per range. It can keep only the
 * rows whose value in one column meets a criterion. A selector argument picks the filter column, a
 * criterion follows when filtering, and the rest are range and column-name pairs. A range that
 * does not resolve is treated as a value repeated down the common height. The result is a
 * horizontal concatenation view, wrapped in a row-selection view when filtering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
    [FunctionMetadata(467)]
    public class RuntimeFunctionArrlnk : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments < 4 || arguments.NumArguments > 29)
            {
                context.RecordErrorEvent("wrong number of arguments to function ARRLNK");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            Variant selector = ResolveValueVisitor.Resolve(context, arguments.PopArg(), false);

            bool selectorIsColumnName = false;
            int criteriaColumnNumber = 0;
            string selectorName = "";
            // A string selector names the filter column and a number gives it by position. 0 means
            // no filter, and a negative number filters on that column then drops it, so -2 filters
            // on column 2 and omits it from the output.
            if (selector.IsString)
            {
                selectorIsColumnName = true;
                selectorName = selector.ActualValue<string>();
            }
            else
            {
                int? n = ValueResolver.ResolveInt(context, selector);
                if (n == null)
                    return RuntimeValueProxy.RuntimeErrorInvalidValue;

                criteriaColumnNumber = n.Value;
            }

            bool applyFilter = selectorIsColumnName || criteriaColumnNumber != 0;
            bool needFilterColumn = selectorIsColumnName || criteriaColumnNumber > 0;
            if (criteriaColumnNumber < 0)
                criteriaColumnNumber = -criteriaColumnNumber;

            ValueCriterion criteria = null;
            if (applyFilter)
            {
                // The criterion argument is popped only when a filter applies.
                criteria = new ValueCriterion(ResolveValueVisitor.Resolve(context, arguments.PopArg(), false));
            }

            // Pairs are counted from NumArguments as it stands after the pops; each pair has its
            // range at index 2i and its column name at 2i+1.
            int numArrays = arguments.NumArguments / 2;
            IValueArray[] valueArreferences = new IValueArray[numArrays];
            string[] columnNames = new string[numArrays];
            bool[] isnull = new bool[numArrays];
            bool haveHeight = false;
            int height = 0;
            IValueArray firstArray = null;
            for (int i = 0; i < numArrays; i++)
            {
                string columnName = ValueResolver.ResolveText(context, arguments.Arg(i * 2 + 1));
                if (columnName == null)
                    return RuntimeValueProxy.RuntimeErrorInvalidValue;

                columnNames[i] = columnName;

                // Name matching ignores case, and the first matching column wins.
                if (selectorIsColumnName && criteriaColumnNumber == 0 && columnName.EqualsIgnoreCase(selectorName))
                    criteriaColumnNumber = i + 1;

                RangeState range = ResolveRangeVisitor.Resolve(context, arguments.Arg(i * 2));
                // An unresolvable range is marked here and filled in by the second loop, because
                // the common height is known only once every real range has been read.
                if (range.Range.Invalid)
                {
                    isnull[i] = true;
                    continue;
                }

                RangeReferenceArray array = new RangeReferenceArray(range.Sheet, range.Range, "DummyUniqueName2", columnName, true);

                valueArreferences[i] = array;
                if (firstArray == null)
                    firstArray = array;

                if (haveHeight)
                {
                    // Every real range must have as many rows as the first one, or the whole call
                    // is invalid.
                    if (array.Range.NumRows != height)
                        return RuntimeValueProxy.RuntimeErrorInvalidValue;
                }
                else
                {
                    haveHeight = true;
                    height = array.Range.NumRows;
                }
            }

            for (int i = 0; i < numArrays; i++)
            {
                if (isnull[i])
                {
                    Variant v = ResolveValueVisitor.Resolve(context, arguments.Arg(i * 2), false);
                    if (v == null)
                        v = RuntimeValueProxy.RuntimeErrorInvalidValue;
                    // The value is repeated down height rows in one column under the pair's name.
                    var aa = new AvRepeatArray(firstArray, height, 1, new Variant[] { v }, columnNames[i]);
                    valueArreferences[i] = aa;
                }
            }

            IList<int> selectedRows = null;
            if (applyFilter)
            {
                // A filter column outside the array list, including a name that matched nothing,
                // selects no rows, giving an empty result rather than an error.
                if (criteriaColumnNumber < 1 || criteriaColumnNumber > valueArreferences.Length)
                {
                    selectedRows = new List<int>();
                }
                else
                {
                    IValueArray criteriaRange = valueArreferences[criteriaColumnNumber - 1];
                    selectedRows = new List<int>();
                    for (int i = 0; i < height; i++)
                    {
                        // Row numbers are 1-based, and only the first column of the filter array
                        // is tested.
                        Variant rowValue = criteriaRange.GetItem(i + 1, 1);
                        if (criteria.MeetsCriterion(context, rowValue, false))
                            selectedRows.Add(i + 1);
                    }
                }
            }

            if (applyFilter && ! needFilterColumn)
            {
                // Dropping comes after filtering, so a column chosen by a negative selector still
                // supplies the test values.
                valueArreferences = valueArreferences.WithIndex(1)
                    .Where(p => p.Key != criteriaColumnNumber)
                    .Select(p => p.Value)
                    .ToArray();
            }

            IValueArray newDataArray = new ArrayHorizontalConcatView(valueArreferences);
            if (selectedRows != null)
                newDataArray = new ArrayViewSelectRows(newDataArray, selectedRows, false);

            return RuntimeValueProxy.Proxy.CreateValue(newDataArray);
        }
    }
}
