using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Collections;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Reference;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    /// <summary>
    /// Shared work of the array functions: turning arrays and columns into single columns,
    /// filtering rows by criteria, sorting rows by columns and taking minima and maxima.
    /// </summary>
    public static class ArrayRuntimeFunctionHelpers
    {
        /// <summary>
        /// One entry per column: a whole array gives one entry for each of its columns, a single
        /// column stays as it is. Null when an entry is invalid (no array).
        /// </summary>
        public static List<ArrayOrColumn> Flatten(this IEnumerable<ArrayOrColumn> arrays)
        {
            if (arrays == null)
            {
                return null;
            }
            var result = new List<ArrayOrColumn>();
            foreach (var item in arrays)
            {
                if (item.IsInvalid)
                {
                    return null;
                }
                if (item.HasColumn)
                {
                    result.Add(item);
                    continue;
                }
                for (int col = 1; col <= item.Array.NumCols; ++col)
                {
                    result.Add(new ArrayOrColumn { Array = item.Array, ColumnNumber = col });
                }
            }
            return result;
        }

        /// <summary>
        /// The arrays and columns side by side as one array.
        /// </summary>
        public static IValueArray AsSingleArray(this IEnumerable<ArrayOrColumn> arrays)
        {
            return new ArrayViewConcatCols(arrays);
        }

        /// <summary>
        /// The arguments from firstArgument on come in pairs: a column (number or name) and a
        /// criterion for it. A criterion that is a list gives one criterion per item, any of
        /// which may match. A bad column or criterion sets hasError.
        /// </summary>
        public static List<KeyValuePair<int, List<ValueCriterion>>> GetFilterCriteria(IValueArray array, IRuntimeFunctionContext context,
            FunctionArguments<Variant> arguments, int firstArgument, ref bool hasError)
        {
            var result = new List<KeyValuePair<int, List<ValueCriterion>>>();
            if ((arguments.NumArguments - firstArgument) % 2 != 0)
            {
                hasError = true;
                return result;
            }
            for (int i = firstArgument; i + 1 < arguments.NumArguments; i += 2)
            {
                Variant column = context.DeepResolveToValue(arguments.Arg(i));
                int col = array.GetValidColumnIndex(column, false, ref hasError);
                Variant criterion = context.DeepResolveToValue(arguments.Arg(i + 1));
                var criteria = new List<ValueCriterion>();
                if (criterion.IsValueList)
                {
                    criteria.AddRange(criterion.ActualValue<IEnumerable<Variant>>().Select(c => new ValueCriterion(c)));
                }
                else if (criterion.GetValueType() == VariantTypeInfo.ValueArray || criterion.GetValueType() == VariantTypeInfo.CellDataArray)
                {
                    criteria.AddRange(criterion.ActualValue<IValueArray>().Items.Select(c => new ValueCriterion(context.DeepResolveToValue(c))));
                }
                else
                {
                    criteria.Add(new ValueCriterion(criterion));
                }
                if (criteria.Count == 0 || criteria.Any(c => c.BadCriteria))
                {
                    hasError = true;
                }
                result.Add(new KeyValuePair<int, List<ValueCriterion>>(col, criteria));
            }
            return result;
        }

        /// <summary>
        /// For each row, whether it passes: a column passes when any of its criteria is met; with
        /// And every column must pass, with Or one is enough.
        /// </summary>
        public static List<bool> ApplyCriteriaToArrayRows(IValueArray array, IRuntimeFunctionContext context,
            List<KeyValuePair<int, List<ValueCriterion>>> criteriaList, CriteriaMode mode)
        {
            var result = new List<bool>(array.NumRows);
            for (int row = 1; row <= array.NumRows; ++row)
            {
                int r = row;
                Func<KeyValuePair<int, List<ValueCriterion>>, bool> passes = criteria =>
                {
                    Variant value = context.DeepResolveToValue(array.GetItem(Sollavo.Core.Matrix.MatrixPos.Create(r, criteria.Key)));
                    return criteria.Value.Any(c => c.MeetsCriterion(context, value));
                };
                result.Add(mode == CriteriaMode.And ? criteriaList.All(passes) : criteriaList.Any(passes));
            }
            return result;
        }

        /// <summary>
        /// The positions of the true items, 1-based or 0-based: [false, true, true] gives 2, 3 or
        /// 1, 2.
        /// </summary>
        public static IEnumerable<int> ConvertListOfBoolsToListOfIndices(IEnumerable<bool> values, bool oneBased)
        {
            int offset = oneBased ? 1 : 0;
            return values.Select((value, index) => new { value, index }).Where(p => p.value).Select(p => p.index + offset).ToList();
        }

        /// <summary>
        /// The sort columns from the remaining arguments: a number or a name, negative (or a name
        /// with a leading minus) for descending order. An empty argument is skipped and sets
        /// hasEmpty; a bad column sets errored.
        /// </summary>
        public static IList<int> GetSortCriteriaColumns(IValueArray array, IRuntimeFunctionContext context,
            FunctionArguments<Variant> arguments, ref bool hasEmpty, ref bool errored)
        {
            var columns = new List<int>();
            while (arguments.HasArgsRemaining)
            {
                Variant value = context.DeepResolveToValue(arguments.PopArg());
                if (value.IsEmpty || value.IsUnset)
                {
                    hasEmpty = true;
                    continue;
                }
                columns.Add(array.GetValidColumnIndex(value, true, ref errored));
            }
            if (columns.Count == 0)
            {
                columns.Add(1);
            }
            return columns;
        }

        /// <summary>
        /// Sorts the rows first..last (0-based) by the sort columns and appends their 1-based row
        /// numbers, in sorted order, to indices. Rows that compare equal keep their order.
        /// </summary>
        public static void QuickSortRows(IRuntimeFunctionContext context, IValueArray array, int first, int last,
            IList<int> sortColumns, List<int> indices)
        {
            var rows = Enumerable.Range(first + 1, Math.Max(0, last - first + 1));
            indices.AddRange(rows.OrderBy(r => r, Comparer<int>.Create((a, b) => CompareRows(context, array, sortColumns, a, b))));
        }

        private static int CompareRows(IRuntimeFunctionContext context, IValueArray array, IList<int> sortColumns, int row1, int row2)
        {
            foreach (int column in sortColumns)
            {
                int col = Math.Abs(column);
                Variant v1 = context.DeepResolveToValue(array.GetItem(Sollavo.Core.Matrix.MatrixPos.Create(row1, col)));
                Variant v2 = context.DeepResolveToValue(array.GetItem(Sollavo.Core.Matrix.MatrixPos.Create(row2, col)));
                int result = SortAndGroupValueComparison.Compare(context, v1, v2);
                if (result != 0)
                {
                    return column < 0 ? -result : result;
                }
            }
            return 0;
        }

        /// <summary>
        /// Drops from the sorted rows those whose sort columns are all empty.
        /// </summary>
        public static void RemoveSortedNulls(IRuntimeFunctionContext context, IValueArray array, IList<int> sortColumns, List<int> indices)
        {
            indices.RemoveAll(row => sortColumns.All(column =>
            {
                Variant value = context.DeepResolveToValue(array.GetItem(Sollavo.Core.Matrix.MatrixPos.Create(row, Math.Abs(column))));
                return value == null || value.IsEmpty || value.IsUnset;
            }));
        }

        /// <summary>
        /// The arrays and columns, in the order given, combined per row (horizontal) or per column
        /// (vertical) by op over their numeric values; a row or column without numbers gives 0.
        /// </summary>
        public static Variant GetMinMaxArrayResult(IRuntimeFunctionContext context, PersistentStack<ArrayOrColumn> state,
            ArrayFunctionDirection direction, Func<double, double, double> op)
        {
            var arrays = state == null ? new ArrayOrColumn[0] : state.ToFifoArray();
            if (arrays.Length == 0 || arrays.Any(a => a.IsInvalid))
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            Func<IEnumerable<Variant>, int, Variant> combine = (values, count) =>
            {
                double? result = null;
                foreach (var value in values)
                {
                    double? number = ResolveDoubleVisitor.Resolve(context, value);
                    if (number.HasValue)
                    {
                        result = result.HasValue ? op(result.Value, number.Value) : number.Value;
                    }
                }
                return RuntimeValueProxy.Create(result ?? 0.0);
            };
            IValueArray single = arrays.AsSingleArray();
            IValueArray combined = direction == ArrayFunctionDirection.Horizontal
                ? new ArrayOpHorizontal(single, combine)
                : new ArrayOpVertical(single, combine);
            return RuntimeValueProxy.Proxy.CreateValue(combined);
        }
    }
}
