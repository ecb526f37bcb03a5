/*
 * Implements a spreadsheet-style function that returns a run of consecutive rows from an array,
 * starting at a 1-based row and taking one row by default or a count given as an optional third
 * argument. The constructor chains three curried visitors: the first stores the array, the second
 * stores the start row, and the third either applies the count or ends the call. The nested
 * visitor class rejects a zero or negative integer in either integer position, and an empty value
 * there, by passing the InvalidValue error on to its Visit overload. The result is a row-selection
 * view over the source array.
 */
using Sollavo.Core.Values;
using System;
using System.Linq;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
    [FunctionMetadata(419)]
    public class RuntimeFunctionAvmid :
        CurryArray<IValueArray, int>, IRuntimeFunction
    {
        /// <summary>
        /// The outer visitor accepts the array, and the first nested visitor accepts the start row.
        /// The innermost one handles the optional count through ProcessArg3, calls Return2ArgResult
        /// if there is no third argument, and otherwise hands back the first item of the state,
        /// which holds the view ProcessArg3 built.
        /// </summary>
        public RuntimeFunctionAvmid() :
            base(
                CurryArgument.Assign1Of2<IValueArray, int>,
                CurryResult.InvalidValue,
                new CurryIntSpecialValues<IValueArray, int>(
                    CurryArgument.Assign2Of2<IValueArray, int>,
                    CurryResult.InvalidValue,
                    new CurryIntSpecialValues<IValueArray, int>(
                        ProcessArg3,
                        Return2ArgResult,
                        CurryVisitor.Return1Of2<IValueArray, int>()
                    )
                )
            )
        {
        }

        /// <summary>
        /// Two-argument form, which always selects a single row. The start is clamped into
        /// 1..NumRows. Example: for a 5-row array and start 7, startRow is 5 and the count is
        /// min(5-5+1, 1) = 1, so only row 5 is selected.
        /// </summary>
        private static Variant Return2ArgResult(IRuntimeFunctionContext context,
            Tuple<IValueArray, int> state)
        {
            // The curried visitor already rejects a start of zero or less, but this guard also
            // covers a missing array.
            if (state.Item1 == null || state.Item2 <= 0)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            int indent = 1;
            // For an array with no rows, startRow becomes 1 and the count becomes min(0, 1) = 0,
            // so the view is empty.
            int startRow = Math.Max(1, Math.Min(state.Item2, state.Item1.NumRows));
            indent = Math.Min(state.Item1.NumRows - startRow + 1, indent);

            var array = new ArrayViewSelectRows(state.Item1, Enumerable.Range(startRow, indent));

            return RuntimeValueProxy.Proxy.CreateValue(array);
        }

        /// <summary>
        /// Three-argument form, where the count is the requested number of rows, cut short at the
        /// bottom of the array. Example: for a 5-row array, start 4 and count 3, the count becomes
        /// min(2, 3) = 2 and rows 4 and 5 are selected.
        /// </summary>
        private static Tuple<IValueArray, int> ProcessArg3(
            IRuntimeFunctionContext context,
            Tuple<IValueArray, int> state, int value)
        {
            int indent = value;
            int startRow = Math.Max(1, Math.Min(state.Item2, state.Item1.NumRows));
            indent = Math.Min(state.Item1.NumRows - startRow + 1, indent);

            var array = new ArrayViewSelectRows(state.Item1, Enumerable.Range(startRow, indent));
            // The view replaces the array in the state, and the second item is zeroed. The final
            // Return1Of2 visitor then returns the view as the result.
            return Tuple.Create<IValueArray, int>(array, 0);
        }

        /// <summary>
        /// Integer visitor used for both the start row and the count, adding checks before the base
        /// CurryInt handling.
        /// </summary>
        public class CurryIntSpecialValues<T1, T2> : CurryInt<Tuple<T1, T2>>
        {
            public CurryIntSpecialValues(
                Func<IRuntimeFunctionContext, Tuple<T1, T2>, int, Tuple<T1, T2>>
                    processArgument,
                Func<IRuntimeFunctionContext, Tuple<T1, T2>, Variant> returnResult,
                ICurryingVisitor<Tuple<T1, T2>> nextVisitor) : base(
                processArgument,
                returnResult, nextVisitor)
            {
            }

            public override CurryState<Tuple<T1, T2>> VisitSpecial(
                IRuntimeFunctionContext context, Tuple<T1, T2> state,
                VariantTypeCode specialType)
            {
                if (specialType == VariantTypeCode.Empty ||
                    specialType == VariantTypeCode.Empty)
                {
                    return Visit(context, state, CalcValueError.InvalidValue);
                }

                return base.VisitSpecial(context, state, specialType);
            }

            public override CurryState<Tuple<T1, T2>> Visit(
                IRuntimeFunctionContext context,
                Tuple<T1, T2> state, int value)
            {
                // Zero or negative start rows and counts become an invalid-value error instead of
                // being clamped.
                if (value <= 0)
                {
                    return Visit(context, state, CalcValueError.InvalidValue);
                }

                return base.Visit(context, state, value);
            }
        }
    }
}
