/*
 * Joins the items of a one-dimensional array into a single string with a separator. The base class
 * assigns the array as the first argument and `_arg2Visitor` assigns the text as the second; any
 * other argument kind gives an invalid-value error. `Implementation` then checks the shape and
 * rejects error items. `FilterAndTransform` drops null and empty items and upper-cases booleans
 * before the join.
 */
using System;
using System.Dynamic;
using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
    [FunctionMetadata(1030)]
    public class RuntimeFunctionAconcat : CurryArray<IValueArray, string>,
        IRuntimeFunction
    {
        /// <summary>
        /// The first argument must resolve to an array; `_arg2Visitor` continues with the
        /// separator.
        /// </summary>
        public RuntimeFunctionAconcat() : base(
            CurryArgument.Assign1Of2,
            CurryResult.InvalidValue,
            _arg2Visitor)
        {
        }

        /// <summary>
        /// Static, so it is set before any constructor runs; it completes the pair with the
        /// separator text and then calls `Implementation`.
        /// </summary>
        private static readonly ICurryingVisitor<Tuple<IValueArray, string>> _arg2Visitor =
            new CurryText<Tuple<IValueArray, string>>(
                CurryArgument.Assign2Of2,
                CurryResult.InvalidValue,
                CurryVisitor.CalculatedReturn<Tuple<IValueArray, string>>(Implementation));


        private static Variant Implementation(IRuntimeFunctionContext context, Tuple<IValueArray, string> args)
        {
            var array = args.Item1;
            var separator = args.Item2;

            var numRows = array.NumRows;
            var numCols = array.NumCols;

            // An array with no rows or no columns joins to an empty string and is not checked for
            // shape.
            if (numRows == 0 || numCols == 0)
            {
                return Variant.EmptyString;
            }

            // Two-dimensional input is rejected, because the items would have no single order to
            // join in.
            if (!array.Is1D())
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            // A single row with several columns takes the `numCols`-based range; a single column,
            // including a 1x1 array, takes the `numRows`-based range.
            var items = numRows == 1 && numCols > 1
                ? array.ItemsInRange(MatrixRange.Create("A1", numCols, 1))
                : array.ItemsInRange(MatrixRange.Create("A1", 1, numRows));

            // One error item makes the whole result invalid rather than being skipped.
            if (items.Any(x => x.IsError()))
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            // Items that map to null are dropped, so they add no extra separators. For example, 1,
            // an empty item and a boolean true with "," give "1,TRUE".
            var concat = items.Select(FilterAndTransform).WhereNotNull();

            return string.Join(separator, concat);
        }

        private static string FilterAndTransform(Variant item)
        {
            if (item is null)
            {
                return null;
            }

            var str = item.ToString();
            if (str.IsNullOrEmpty())
            {
                return null;
            }

            // A boolean's text is upper-cased, so True becomes TRUE.
            if (item.IsBool)
            {
                return str.ToUpper();
            }

            return str;
        }
    }
}
