/*
 * Applies a slice (an index, a range, a set of indices, or a lambda match) to a runtime value by
 * double dispatch: the Variant accepts this visitor, and the Visit overload for its underlying
 * type does the slicing. The argument pair carries the function context, which only lambda slices
 * use, and an enumerator of slices whose Current is the slice to apply. Callers must already have
 * advanced that enumerator with MoveNext, as the single-slice helpers do. Strings, dates, lists
 * and value arrays can be sliced, and value arrays take a second slice from the same enumerator
 * for columns. Most other types yield FailedMatch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.FunctionSupport
{
    public class SlicerVisitor : IRuntimeValueVisitor<KeyValuePair<IRuntimeFunctionContext, IEnumerator<ISlice>>, Variant>
    {
        /// <summary>
        /// One shared instance is enough because every call passes its state in the argument pair
        /// and the visitor has no instance fields.
        /// </summary>
        private static readonly IRuntimeValueVisitor<KeyValuePair<IRuntimeFunctionContext, IEnumerator<ISlice>>, Variant> _singleton = new SlicerVisitor();

        public static Variant Slice(IRuntimeFunctionContext context, ISlice slice, Variant value)
        {

            // A single slice is wrapped in a one-element enumerator and moved onto it, because the
            // Visit methods read Current and treat null as having no slice to apply.
            var sliceEnumerator = Enumerable.Repeat(slice, 1).GetEnumerator();
            sliceEnumerator.MoveNext();
            return value.Accept(new KeyValuePair<IRuntimeFunctionContext, IEnumerator<ISlice>>(context, sliceEnumerator), _singleton);
        }

        public static Variant Slice(IRuntimeFunctionContext context, ISlice slice, string value)
        {

            var sliceEnumerator = Enumerable.Repeat(slice, 1).GetEnumerator();
            sliceEnumerator.MoveNext();
            return _singleton.Visit(new KeyValuePair<IRuntimeFunctionContext, IEnumerator<ISlice>>(context, sliceEnumerator), value);
        }

        /// <summary>
        /// The caller owns the enumerator and must have positioned it with MoveNext. A value array
        /// will advance it once more to take a column slice.
        /// </summary>
        public static Variant Slice(IRuntimeFunctionContext context, IEnumerator<ISlice> slices, IEnumerable<Variant> valueList)
        {
            return _singleton.Visit(new KeyValuePair<IRuntimeFunctionContext, IEnumerator<ISlice>>(context, slices), valueList);
        }

        public static Variant Slice(KeyValuePair<IRuntimeFunctionContext, IEnumerator<ISlice>> contextWithSlices, IEnumerable<Variant> valueList)
        {
            return _singleton.Visit(contextWithSlices, valueList);
        }

        public static Variant Slice(KeyValuePair<IRuntimeFunctionContext, IEnumerator<ISlice>> contextWithSlices, Variant value)
        {
            return value.Accept(contextWithSlices, _singleton);
        }

        public static Variant Slice(IRuntimeFunctionContext context, IEnumerator<ISlice> slices, Variant value)
        {
            return value.Accept(new KeyValuePair<IRuntimeFunctionContext, IEnumerator<ISlice>>(context, slices), _singleton);
        }

        #region Simples

        public Variant VisitSpecial(KeyValuePair<IRuntimeFunctionContext, IEnumerator<ISlice>> contextWithSlices, VariantTypeCode specialType)
        {
            return Variant.FailedMatch;
        }

        public Variant Visit(KeyValuePair<IRuntimeFunctionContext, IEnumerator<ISlice>> contextWithSlices, double value)
        {
            return Variant.FailedMatch;
        }

        public Variant Visit(KeyValuePair<IRuntimeFunctionContext, IEnumerator<ISlice>> contextWithSlices, int value)
        {
            return Variant.FailedMatch;
        }

        /// <summary>
        /// Positions are 1-based, so each index is shifted by one before Substring or the indexer
        /// is used. For "hello", a simple slice of 2 gives "e", and a range starting at 2 with
        /// length 3 gives "ell".
        /// </summary>
        public Variant Visit(KeyValuePair<IRuntimeFunctionContext, IEnumerator<ISlice>> contextWithSlices, string value)
        {
            var sliceEnumerator = contextWithSlices.Value;
            if (sliceEnumerator.Current == null)
                return Variant.FailedMatch;
            var slice = sliceEnumerator.Current;
            bool isError = false;
            Variant outValue = null;
            // The string length is passed so the slice can classify and resolve itself against the
            // real bounds.
            switch (slice.SliceType(value.Length))
            {
                case SliceType.Simple:
                    var index = slice.Index(value.Length, ref isError);
                    if (!isError)
                    {
                        outValue = RuntimeValueProxy.Proxy.CreateValue(value.Substring(index - 1, 1));
                    }
                    break;
                case SliceType.SimpleRange:
                    var range = slice.Range(value.Length, out var length, ref isError);
                    if (!isError)
                    {
                        outValue = RuntimeValueProxy.Proxy.CreateValue(value.Substring(range - 1, length));
                    }
                    break;
                case SliceType.Set:
                    var builder = new System.Text.StringBuilder();
                    // Characters have no names, so the name resolver answers -1 for every element
                    // name. The chosen characters are concatenated in the order the slice yields
                    // them.
                    foreach (var idx in slice.Indices(value.Length, elementName => -1, ref isError))
                    {
                        if (!isError)
                        {
                            builder.Append(value[idx - 1]);
                        }
                    }
                    outValue = RuntimeValueProxy.Proxy.CreateValue(builder.ToString());
                    break;
                default:
                    // Lambda slice kinds return a text value carrying this message instead of
                    // FailedMatch.
                    return RuntimeValueProxy.Proxy.CreateValue("Lambda Slice Not Supported On Strings");
            }

            // Any error flagged by the slice replaces whatever was built with FailedMatch.
            if (isError)
                outValue = Variant.FailedMatch;
            return outValue;
        }

        public Variant Visit(KeyValuePair<IRuntimeFunctionContext, IEnumerator<ISlice>> contextWithSlices, bool value)
        {
            return Variant.FailedMatch;
        }

        public Variant Visit(KeyValuePair<IRuntimeFunctionContext, IEnumerator<ISlice>> contextWithSlices, Guid value)
        {
            return RuntimeValueProxy.Proxy.CreateValue("NotImplementedYet");
        }

        /// <summary>
        /// Maps the 1-based component positions 1 to 6 onto year, month, day, hour, minute and
        /// second. Any other position gives FailedMatch.
        /// </summary>
        private static Variant DateComponent(int index, DateTime date)
        {
            switch (index)
            {
                case 1: return RuntimeValueProxy.Proxy.CreateValue(date.Year);
                case 2: return RuntimeValueProxy.Proxy.CreateValue(date.Month);
                case 3: return RuntimeValueProxy.Proxy.CreateValue(date.Day);
                case 4: return RuntimeValueProxy.Proxy.CreateValue(date.Hour);
                case 5: return RuntimeValueProxy.Proxy.CreateValue(date.Minute);
                case 6: return RuntimeValueProxy.Proxy.CreateValue(date.Second);
                default: return Variant.FailedMatch;
            }
        }

        public Variant Visit(KeyValuePair<IRuntimeFunctionContext, IEnumerator<ISlice>> contextWithSlices, DateTime value)
        {
            var sliceEnumerator = contextWithSlices.Value;
            if (sliceEnumerator.Current == null)
                return Variant.FailedMatch;
            var slice = sliceEnumerator.Current;
            bool isError = false;
            Variant outValue = null;
            // A date is sliced as a fixed sequence of six components, so bounds are always checked
            // against 6.
            switch (slice.SliceType(6))
            {
                case SliceType.Simple:
                    var index = slice.Index(6, ref isError);
                    if (!isError)
                    {
                        outValue = DateComponent(index, value);
                    }
                    break;
                case SliceType.SimpleRange:
                case SliceType.Set:
                    // Ranges and sets both go through Indices, with DateIndex resolving names. For
                    // example, a set naming "month" resolves to 2 and yields the Month component.
                    // The result is a list value.
                    outValue = RuntimeValueProxy.Proxy.CreateValueFromList(slice.Indices(6, DateIndex, ref isError)
                        .Select(idx =>
                        {
                            return DateComponent(idx, value);
                        }));
                    break;
                default:
                    // Lambda slice kinds have no meaning for a date and throw here.
                    throw new ArgumentOutOfRangeException();
            }

            if (isError)
                outValue = Variant.FailedMatch;
            return outValue;
        }

        /// <summary>
        /// Matching is case-sensitive, so "M" is month while "m" is minute. Unrecognised names
        /// return 0, which DateComponent maps to no component.
        /// </summary>
        private static int DateIndex(string arg)
        {
            switch (arg)
            {
                case "year":
                case "Year":
                case "Y":
                    return 1;
                case "month":
                case "Month":
                case "M":
                    return 2;
                case "day":
                case "Day":
                case "D":
                    return 3;
                case "hour":
                case "Hour":
                case "h":
                    return 4;
                case "minute":
                case "Minute":
                case "m":
                    return 5;
                case "second":
                case "seconds":
                case "s":
                    return 6;
                default: return 0;
            }
        }

        public Variant Visit(KeyValuePair<IRuntimeFunctionContext, IEnumerator<ISlice>> contextWithSlices, EnhancedValue value)
        {
            // Unwraps the enhanced value and re-dispatches on its inner value with the same
            // enumerator position, so the slice applies to the wrapped value.
            return value.Value.Accept(contextWithSlices, this);
        }

        public Variant Visit(KeyValuePair<IRuntimeFunctionContext, IEnumerator<ISlice>> contextWithSlices, AppDefinedValue value)
        {
            return Variant.FailedMatch;
        }

        public Variant Visit(KeyValuePair<IRuntimeFunctionContext, IEnumerator<ISlice>> contextWithSlices, IEnumerable<Variant> valueList)
        {
            var sliceEnumerator = contextWithSlices.Value;
            if (sliceEnumerator.Current == null)
                return Variant.FailedMatch;
            var slice = sliceEnumerator.Current;
            bool isError = false;
            Variant outValue = null;
            // The list is materialised once so it can be counted for bounds and indexed directly.
            var valueArray = valueList.ToArray();

            switch (slice.SliceType(valueArray.Length))
            {
                case SliceType.Simple:
                    var index = slice.Index(valueArray.Length, ref isError);
                    if (!isError)
                    {
                        // A simple index returns the element itself, not a one-element list.
                        outValue = valueArray[index - 1];
                    }
                    break;
                case SliceType.SimpleRange:
                    var range = slice.Range(valueArray.Length, out var length, ref isError);
                    if (!isError)
                    {
                        // Range start is 1-based. With 5 items, a start of 2 and a length of 3
                        // takes items 2, 3 and 4.
                        outValue = RuntimeValueProxy.Proxy.CreateValueFromList(
                            valueArray.Skip(range - 1).Take(length));
                    }
                    break;
                case SliceType.Set:
                    outValue =
                        RuntimeValueProxy.Proxy.CreateValueFromList(slice.Indices(valueArray
                            .Length, elementName => -1, ref isError).Select(idx =>
                        {
                            return valueArray[idx - 1];
                        }));
                    break;
                // A lambda slice returns the first match result, while a lambda set collects every
                // match result.
                case SliceType.Lambda:
                    outValue = FindItem(contextWithSlices.Key, slice.Lambda, valueArray);
                    break;
                case SliceType.LambdaSet:
                    outValue = FindItems(contextWithSlices.Key, slice.Lambda, valueArray);
                    break;
                default:
                    // Slice kinds not listed above throw instead of returning FailedMatch.
                    throw new ArgumentOutOfRangeException();
            }

            if (isError)
                outValue = Variant.FailedMatch;
            return outValue;
        }

        /// <summary>
        /// Runs CallMatch on each element and keeps every result that is not FailedMatch. The
        /// returned collection holds those results, which need not be the original elements.
        /// </summary>
        private static Variant FindItems(IRuntimeFunctionContext context, Variant matchExpression, IEnumerable<Variant> valueArray)
        {
            return Variant.Create(valueArray.Select(v => LambdaHelper.CallMatch(context, matchExpression, v)).Where(Variant.IsNotFailedMatch));
        }

        private static Variant FindItem(IRuntimeFunctionContext context, Variant lambda, IEnumerable<Variant> valueArray)
        {
            // Select and Where are lazy, so returning from inside the loop stops testing at the
            // first element whose criteria result is not FailedMatch. An empty list, or no match
            // at all, gives FailedMatch.
            foreach (var matchItem in valueArray.Select(v => LambdaHelper.TestCriteria(context, lambda, v)).Where(Variant.IsNotFailedMatch))
            {
                return matchItem;
            }
            return Variant.FailedMatch;
        }

        #endregion

        #region Values

        public Variant Visit(KeyValuePair<IRuntimeFunctionContext, IEnumerator<ISlice>> contextWithSlices, byte[] value)
        {
            return RuntimeValueProxy.Proxy.CreateValue("NotImplementedYet");
        }

        public Variant Visit(KeyValuePair<IRuntimeFunctionContext, IEnumerator<ISlice>> contextWithSlices, decimal value)
        {
            return Variant.FailedMatch;
        }

        public Variant Visit(KeyValuePair<IRuntimeFunctionContext, IEnumerator<ISlice>> contextWithSlices, CalcValueError value)
        {
            return Variant.FailedMatch;
        }

        public Variant Visit(KeyValuePair<IRuntimeFunctionContext, IEnumerator<ISlice>> contextWithSlices, IReference value)
        {
            return Variant.FailedMatch;
        }

        /// <summary>
        /// The current slice selects rows, and MoveNext then takes the following slice, if any, for
        /// columns. This advances the caller's enumerator.
        /// </summary>
        public Variant Visit(KeyValuePair<IRuntimeFunctionContext, IEnumerator<ISlice>> contextWithSlices, IValueArray value)
        {
            var sliceEnumerator = contextWithSlices.Value;
            if (sliceEnumerator.Current == null)
                return Variant.FailedMatch;

            var rowSlice = sliceEnumerator.Current;
            var colSlice = sliceEnumerator.MoveNext() ? sliceEnumerator.Current : null;
            bool isError = false;

            // With only a row slice, the result is a view selecting those rows over the original
            // array. Errors here, and in the rest of this method, return RuntimeErrorInvalidValue
            // rather than FailedMatch.
            if (colSlice == null)
            {
                var rows = rowSlice.Indices(value.NumRows, elementName => -1, ref isError);
                if (isError)
                    return RuntimeValueProxy.RuntimeErrorInvalidValue;
                return RuntimeValueProxy.Proxy.CreateValue(new ArrayViewSelectRows(value, rows));
            }

            // When both slices are single indices, the one item at that row and column is returned
            // directly instead of a view.
            if (rowSlice.SliceType(value.NumRows) == SliceType.Simple && colSlice.SliceType(value.NumRows) == SliceType.Simple)
            {
                var item = value.GetItem(MatrixPos.Create(rowSlice.Index(value.NumRows, ref isError),
                    colSlice.Index(value.NumCols, ref isError)));
                if (isError)
                    return RuntimeValueProxy.RuntimeErrorInvalidValue;
                return item;
            }

            var confirmedRows = rowSlice.Indices(value.NumRows, elementName => -1, ref isError);
            // Rows resolve no names, but column names are looked up through the array's
            // FindColumn, so columns can be chosen by name.
            var confirmedCols = colSlice.Indices(value.NumCols, value.FindColumn, ref isError);

            if (isError)
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            // The column selection wraps the row selection, so the result shows only the chosen
            // columns of the chosen rows.
            var selectCols = new ArrayViewSelectCols(
                new ArrayViewSelectRows(value, confirmedRows), confirmedCols);
            return RuntimeValueProxy.Proxy.CreateValue(selectCols);
        }

        public Variant Visit(KeyValuePair<IRuntimeFunctionContext, IEnumerator<ISlice>> contextWithSlices, ICellDataArray value)
        {
            // A cell data array is sliced through its value array, with the same enumerator
            // position.
            return Visit(contextWithSlices, value.ValueArray);
        }

        public Variant Visit(KeyValuePair<IRuntimeFunctionContext, IEnumerator<ISlice>> contextWithSlices, IValueArrayRef value)
        {
            return Variant.FailedMatch;
        }

        public Variant Visit(KeyValuePair<IRuntimeFunctionContext, IEnumerator<ISlice>> contextWithSlices, RuntimeLambda value)
        {
            return Variant.FailedMatch;
        }

        #endregion
    }
}
