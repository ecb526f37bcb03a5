/*
 * Evaluates a horizontal lookup by passing each argument to the next visitor in a chain. The first
 * argument, of any type, is wrapped in a comparison visitor and stored as item 1 of a tuple.
 * Arg2Visitor then fills the range (item 2), Arg3Visitor fills the row offset (item 3), and
 * Arg4Visitor chooses approximate or exact matching. The chosen return method scans the top row of
 * the range with the comparison visitor. It then reads the cell in the requested row of the
 * matched column. If the call ends after three arguments, GetResult uses approximate matching.
 */
using System;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;
using Currying = Sollavo.Runtime.Calculation.FunctionSupport.Currying;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(101)]
    public class RuntimeFunctionHlookup :
        Currying.CurryingVisitorResolvedValue<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, Currying.RangeState, int>>,
        FunctionSupport.IRuntimeFunction
    {
        /// <summary>
        /// Approximate match: counts top-row columns until the comparison turns negative or hits
        /// zero, then reads from the last counted column.
        /// </summary>
        private static Variant RangeLookupReturn(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, Currying.RangeState, int> state)
        {
            IRuntimeValueVisitor<IRuntimeFunctionContext, int> valueVisitor = state.Item1;
            Currying.RangeState rangeState = state.Item2;
            int rowOffset = state.Item3;

            // The row offset is 1-based, so only 1 through NumRows is valid; 0 or a value past the
            // last row gives an invalid-reference error before any cell is scanned.
            if (rowOffset < 1)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidReference;
            }

            if (rowOffset > rangeState.Range.NumRows)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidReference;
            }

            // hitIndex ends as the 1-based column of the match; 0 means no column was accepted.
            int hitIndex = 0;
            // With ReturnNull, absent cells come back as null items and are compared as Empty
            // rather than skipped, which keeps hitIndex in step with the column position.
            foreach (var rangeCell in state.Item2.Sheet.SpreadsheetCells.ItemsInRangeWithPosition(rangeState.Range.RowAt(1/*spreadsheet is 1...*/), Core.Matrix.MissingItemHandling.ReturnNull))
            {
                int rangeCompareResult = (rangeCell.Item == null ? RuntimeValueProxy.Empty : rangeCell.Item.Value.Variant).Accept(context, valueVisitor);
                // A negative result ends the scan without counting this column, so the previous
                // column is the match; zero counts the column and then stops. Example: results 1,
                // 1, -1 leave hitIndex 2, while results 1, 1, 0 leave hitIndex 3.
                if (rangeCompareResult < 0)
                {
                    break;
                }
                hitIndex++;

                if (rangeCompareResult == 0)
                {
                    break;
                }
            }

            // Reached when the very first column compares negative or the top row yields no cells.
            if (hitIndex == 0)
            {
                return RuntimeValueProxy.RuntimeErrorNotAvailable;
            }

            // Both offsets are zero-based from the top-left cell. Example: rowOffset 3 and
            // hitIndex 2 read the cell two rows down and one column right; a missing cell returns
            // Empty.
            var resultcellpos = rangeState.Range.Cell1.Offset(rowOffset - 1, hitIndex - 1);
            var resultCell = rangeState.Sheet.SpreadsheetCells.GetItem(resultcellpos);
            return resultCell == null ? RuntimeValueProxy.Empty : resultCell.Value;
        }

        /// <summary>
        /// Exact match: returns the value from the first top-row column whose comparison is zero.
        /// hitIndex starts at 1 so that it always equals the current cell's 1-based column.
        /// </summary>
        private static Variant ExactLookupReturn(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, Currying.RangeState, int> state)
        {
            IRuntimeValueVisitor<IRuntimeFunctionContext, int> valueVisitor = state.Item1;
            Currying.RangeState rangeState = state.Item2;
            int rowOffset = state.Item3;

            if (rowOffset < 1)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidReference;
            }

            if (rowOffset > rangeState.Range.NumRows)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidReference;
            }

            int hitIndex = 1;
            foreach (var rangeCell in state.Item2.Sheet.SpreadsheetCells.ItemsInRangeWithPosition(rangeState.Range.RowAt(1/*spreadsheet is 1...*/), Core.Matrix.MissingItemHandling.ReturnNull))
            {
                // Absent cells are compared as Empty, as in the approximate scan, so column
                // positions stay aligned.
                int rangeCompareResult = (rangeCell.Item == null ? RuntimeValueProxy.Empty : rangeCell.Item.Value.Variant).Accept(context, valueVisitor);
                if (rangeCompareResult == 0)
                {
                    var resultcellpos = rangeState.Range.Cell1.Offset(rowOffset - 1, hitIndex - 1);
                    var resultCell = rangeState.Sheet.SpreadsheetCells.GetItem(resultcellpos);
                    return resultCell == null ? RuntimeValueProxy.Empty : resultCell.Value;
                }

                hitIndex++;
            }

            // No top-row cell compared equal to the lookup value.
            return RuntimeValueProxy.RuntimeErrorNotAvailable;
        }

        /// <summary>
        /// Initial range slot for the tuples built by the first-argument visits. It has
        /// InvalidRange and a null sheet, so the return methods may only run after Arg2Visitor has
        /// assigned slot 2; both of them read Sheet directly.
        /// </summary>
        public static readonly Currying.RangeState _dummyRangeState = new Currying.RangeState()
        {
            Range = Core.Matrix.MatrixRange.InvalidRange,
            Sheet = null
        };

        /// <summary>
        /// Handles the fourth argument. It keeps the state as it is and only decides which return
        /// method ends the chain.
        /// </summary>
        public class Arg4Visitor :
            Currying.CurryingVisitorResolvedBool<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, Currying.RangeState, int>>
        {
            public override Currying.CurryState<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, Currying.RangeState, int>> Visit(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, Currying.RangeState, int> state, bool rangeLookup)
            {
                Currying.CurryState<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, Currying.RangeState, int>> res;
                res.State = state;
                if (rangeLookup)
                {
                    res.NextVisitor = Currying.CurryVisitor.CalculatedReturn<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, Currying.RangeState, int>>(RangeLookupReturn);
                }
                else
                {
                    res.NextVisitor = Currying.CurryVisitor.CalculatedReturn<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, Currying.RangeState, int>>(ExactLookupReturn);
                }

                return res;
            }

            /// <summary>
            /// Called when no fourth argument was given, so an omitted argument means approximate
            /// matching.
            /// </summary>
            public override Variant GetResult(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, Currying.RangeState, int> state)
            {
                return RangeLookupReturn(context, state);
            }
        }

        /// <summary>
        /// This field must stay above Arg2Visitor. Static field initializers run in textual order,
        /// and Arg2Visitor's constructor receives Arg3Visitor's current value, so swapping them
        /// would pass null. The chain is built with Assign3Of3, placing the integer in the
        /// row-offset slot.
        /// </summary>
        public static Currying.ICurryingVisitor<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, Currying.RangeState, int>> Arg3Visitor =
            new Currying.CurryInt<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, Currying.RangeState, int>(Currying.CurryArgument.Assign3Of3, Currying.CurryResult.InvalidValue, new Arg4Visitor());

        /// <summary>
        /// Entry point used by every first-argument visit; it is built with Assign2Of3, placing the
        /// range in slot 2.
        /// </summary>
        public static Currying.ICurryingVisitor<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, Currying.RangeState, int>> Arg2Visitor =
            new Currying.CurryRangeState<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, Currying.RangeState, int>(Currying.CurryArgument.Assign2Of3, Currying.CurryResult.InvalidValue, Arg3Visitor);

        /// <summary>
        /// First arguments of special types. An error is compared as an empty string; any other
        /// special type is compared by its type code. The incoming state is discarded and a new
        /// tuple is built, with row offset 0 until Arg3Visitor sets it.
        /// </summary>
        public override Currying.CurryState<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, Currying.RangeState, int>> VisitSpecial(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, Currying.RangeState, int> state, VariantTypeCode specialType)
        {
            switch (specialType)
            {
                case VariantTypeCode.Error:
                    return Currying.CurryState.Create(new Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, Currying.RangeState, int>(new VisitorWithState<string, int>(MatchAndLookupValueComparison.Visitor, ""), _dummyRangeState, 0), Arg2Visitor);
                default:
                    return Currying.CurryState.Create(new Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, Currying.RangeState, int>(new VisitorWithState<VariantTypeCode, int>(MatchAndLookupValueComparison.Visitor, specialType), _dummyRangeState, 0), Arg2Visitor);
            }
        }

        /// <summary>
        /// Every typed overload from here down follows the same pattern. It wraps the value in a
        /// VisitorWithState of the same type, so that top-row cells are later compared against the
        /// value in its own type. It ignores the incoming state and continues with Arg2Visitor.
        /// </summary>
        public override Currying.CurryState<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, Currying.RangeState, int>> Visit(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, Currying.RangeState, int> state, bool value)
        {
            return Currying.CurryState.Create(new Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, Currying.RangeState, int>(new VisitorWithState<bool, int>(MatchAndLookupValueComparison.Visitor, value), _dummyRangeState, 0), Arg2Visitor);
        }

        public override Currying.CurryState<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, Currying.RangeState, int>> Visit(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, Currying.RangeState, int> state, double value)
        {
            return Currying.CurryState.Create(new Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, Currying.RangeState, int>(new VisitorWithState<double, int>(MatchAndLookupValueComparison.Visitor, value), _dummyRangeState, 0), Arg2Visitor);
        }

        public override Currying.CurryState<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, Currying.RangeState, int>> Visit(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, Currying.RangeState, int> state, int value)
        {
            return Currying.CurryState.Create(new Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, Currying.RangeState, int>(new VisitorWithState<int, int>(MatchAndLookupValueComparison.Visitor, value), _dummyRangeState, 0), Arg2Visitor);
        }

        public override Currying.CurryState<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, Currying.RangeState, int>> Visit(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, Currying.RangeState, int> state, string value)
        {
            return Currying.CurryState.Create(new Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, Currying.RangeState, int>(new VisitorWithState<string, int>(MatchAndLookupValueComparison.Visitor, value), _dummyRangeState, 0), Arg2Visitor);
        }

        public override Currying.CurryState<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, Currying.RangeState, int>> Visit(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, Currying.RangeState, int> state, decimal value)
        {
            return Currying.CurryState.Create(new Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, Currying.RangeState, int>(new VisitorWithState<decimal, int>(MatchAndLookupValueComparison.Visitor, value), _dummyRangeState, 0), Arg2Visitor);
        }

        /// <summary>
        /// DateTime values keep their own type here and are not converted to numbers before
        /// comparison.
        /// </summary>
        public override Currying.CurryState<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, Currying.RangeState, int>> Visit(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, Currying.RangeState, int> state, DateTime value)
        {
            return Currying.CurryState.Create(new Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, Currying.RangeState, int>(new VisitorWithState<DateTime, int>(MatchAndLookupValueComparison.Visitor, value), _dummyRangeState, 0), Arg2Visitor);
        }

        public override Currying.CurryState<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, Currying.RangeState, int>> Visit(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, Currying.RangeState, int> state, Guid value)
        {
            // Guid values are also wrapped unchanged; how they compare against cells is decided by
            // MatchAndLookupValueComparison.Visitor.
            return Currying.CurryState.Create(new Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, Currying.RangeState, int>(new VisitorWithState<Guid, int>(MatchAndLookupValueComparison.Visitor, value), _dummyRangeState, 0), Arg2Visitor);
        }
    }
}
