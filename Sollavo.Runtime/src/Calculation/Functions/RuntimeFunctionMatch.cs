namespace Sollavo.Runtime.Calculation.Functions
{
    using System;
    using Sollavo.Core.Matrix;
    using Sollavo.Core.Values;
    using Sollavo.Runtime.Calculation.FunctionSupport;
    using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
    using Sollavo.Runtime.Calculation.Values;
    using Sollavo.Runtime.Structure.Forms;

    /// <summary>
    /// Runtime function returning the index of a values in a range, matching the format of the lookup value.
    /// This function allows count of matched, next first greater and previous first smaller.
    /// Excel-Doc :
    /// <para>
    /// The MATCH function searches for a matching value in a range and then returns the index of that value. 
    /// The ability of the function to perform a fuzzy or inexact match makes it more useful than value functions. 
    /// You can use the MATCH function instead of one of the lookup functions when you need the position of an 
    /// item in a range instead of the values themselves.
    /// </para>
    /// <para>
    /// Syntax 
    /// </para>
    /// <para>
    /// MATCH (lookupvalue, lookuparray [, matchtype]) 
    /// </para>
    /// <para>
    /// Common Remarks 
    /// </para>
    /// <para>
    /// <param term="lookupvalue" cref="RuntimeFunctionMatch"> The value to be used in looking up values in the lookup array.
    ///     The lookup value can be an actual value (text, date, or number) or a cell reference (Ex: A5) containing a value.
    ///</param>
    /// </para>
    /// <para>
    /// <param term="lookuparray" cref="RuntimeFunctionMatch">
    /// The range of cells being searched for value
    /// </param>
    /// </para>
    /// <para>
    /// <list>
    ///     <para>
    ///     <param term="matchtype" cref="RuntimeFunctionMatch">The number -1, 0 or 1.
    ///         If matchtype is 1 or not specified, MATCH finds the largest value that is less than or equal to lookupvalue.
    ///         Data in lookuparray must be placed in ascending order: ..., -2, -1, 0, 1, 2, ..., A-Z, FALSE, TRUE. 
    ///         If matchtype is 0, MATCH finds the first value that is exactly equal to lookup_value. 
    ///         Text values are not case-sensitive here.
    ///         Data in lookuparray can be in any order.
    ///         If matchtype is -1, MATCH finds the smallest value that is greater than or equal to lookupvalue.
    ///         Data in lookuparray must be placed in descending order: TRUE, FALSE, Z-A, ..., 2, 1, 0, -1, -2, ..., and so on. 
    ///         </param>
    ///    </para>
    ///    <para>
    ///    Note: If omitted, matchtype is assumed to be 1.
    ///    </para>
    /// </list>
    /// </para>
    /// </summary>
    [FunctionMetadata(64)]
    public class RuntimeFunctionMatch : CurryingVisitorResolvedValue<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int>>, IRuntimeFunction
    {
        /// <summary>
        /// Placeholder range state used while only the lookup value has been bound; the second
        /// argument replaces it before any result is computed.
        /// </summary>
        private static readonly RangeState _dummyRangeState = new RangeState() { Range = MatrixRange.InvalidRange, Sheet = null };

        /// <summary>
        /// Third argument handling: if it is absent the two-argument result applies, otherwise the
        /// integer match type is stored as the third tuple item.
        /// </summary>
        public static ICurryingVisitor<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int>> Arg3Visitor =
            new CurryInt<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int>(
                CurryArgument.Assign3Of3,
                TwoArgResult,
                CurryVisitor<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int>>.CalculatedReturn(ThreeArgResult));

        /// <summary>
        /// Second argument must resolve to a range; anything else yields an invalid value instead
        /// of reaching the scan.
        /// </summary>
        public static ICurryingVisitor<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int>> Arg2Visitor =
            new CurryRangeState<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int>(
                CurryArgument.Assign2Of3,
                CurryResult.InvalidValue<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int>>,
                Arg3Visitor);

        /// <summary>
        /// Two arguments mean the match type defaults to 1, the ascending search.
        /// </summary>
        private static Variant TwoArgResult(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int> state)
        {
            // Only the match type is overwritten; the lookup comparer and range from the earlier
            // arguments pass through unchanged.
            return ThreeArgResult(context, Tuple.Create(state.Item1, state.Item2, 1));
        }

        /// <summary>
        /// Scans the range once, row by row as yielded by ItemsInRangeWithPosition, and returns a
        /// 1-based position or not available. The comparer in the first tuple item holds the lookup
        /// value and returns the sign of cell against lookup.
        /// </summary>
        private static Variant ThreeArgResult(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int> state)
        {
            // The default of 1 comes from TwoArgResult; an explicit third argument is used as
            // given.
            var comparison = state.Item3;

            // Equal alignment comparison
            if (comparison == 0)
            {
                var pos = 1;
                // Missing cells are yielded as null so that they still occupy a position; skipping
                // them would shift every later index.
                foreach (var itemWithPos in state.Item2.Sheet.SpreadsheetCells.ItemsInRangeWithPosition(state.Item2.Range, MissingItemHandling.ReturnNull))
                {
                    // Null items are treated as the empty value, so an empty lookup value can
                    // match a blank cell.
                    var resolvedValue = (itemWithPos.Item == null)
                        ? RuntimeValueProxy.Empty
                        : ((IValueSlot)itemWithPos.Item).Value;
                    // Only a zero comparison counts as a match here; order of data is irrelevant,
                    // and the first equal cell wins.
                    if (resolvedValue.Accept(context, state.Item1) == 0)
                    {
                        return RuntimeValueProxy.Create(pos);
                    }

                    // Position is 1-based and advances for every cell, matched or not, including
                    // blanks.
                    pos++;
                }

                return RuntimeValueProxy.RuntimeErrorNotAvailable;
            }

            // LessThan of equal alignment comparison
            var result = 0;
            // Every positive match type is treated like 1, and every negative one like -1, because
            // only the sign is tested.
            if (comparison > 0)
            {
                foreach (var itemWithPos in state.Item2.Sheet.SpreadsheetCells.ItemsInRangeWithPosition(state.Item2.Range, MissingItemHandling.ReturnNull))
                {
                    var resolvedValue = (itemWithPos.Item == null)
                        ? RuntimeValueProxy.Empty
                        : ((IValueSlot)itemWithPos.Item).Value;
                    // Comparison result is read as the cell value compared against the lookup
                    // value; below zero means the cell has passed the lookup value in this
                    // ascending scan, so counting stops before that cell.
                    var comparisonResult = resolvedValue.Accept(context, state.Item1);
                    if (comparisonResult < 0)
                    {
                        break;
                    }

                    result++;
                    // An exact hit is counted and then ends the scan, so the position of the equal
                    // cell is returned rather than the position of a later equal or smaller cell.
                    // Example: cells 1, 3, 5 with lookup 4 give 2; with lookup 3 they also give 2.
                    if (comparisonResult == 0)
                    {
                        break;
                    }
                }

                // Zero means the very first cell already lies past the lookup value, or the range
                // is empty; both report not available.
                if (result == 0)
                {
                    return RuntimeValueProxy.RuntimeErrorNotAvailable;
                }

                return RuntimeValueProxy.Create(result);
            }

            // GreaterThan of equal alignment comparison
            foreach (var itemWithPos in state.Item2.Sheet.SpreadsheetCells.ItemsInRangeWithPosition(state.Item2.Range, MissingItemHandling.ReturnNull))
            {
                var resolvedValue = (itemWithPos.Item == null)
                    ? RuntimeValueProxy.Empty
                    : ((IValueSlot)itemWithPos.Item).Value;
                var comparisonResult = resolvedValue.Accept(context, state.Item1);
                // Mirror of the ascending branch: any cell on the other side of the lookup value
                // in descending order ends the scan before being counted. Example: cells 9, 6, 2
                // with lookup 5 give 2.
                if (comparisonResult > 0)
                {
                    break;
                }

                result++;
                if (comparisonResult == 0)
                {
                    break;
                }
            }

            if (result == 0)
            {
                return RuntimeValueProxy.RuntimeErrorNotAvailable;
            }

            return RuntimeValueProxy.Create(result);
        }

        public override CurryState<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int>> VisitSpecial(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int> state, VariantTypeCode specialType)
        {
            // Empty and not-available lookup values are both compared as the integer 0, so MATCH
            // on an empty or #N/A lookup value searches for zero.
            if (specialType == VariantTypeCode.Empty || specialType == VariantTypeCode.Error)
            {
                return CurryState.Create(Tuple.Create(
                            (IRuntimeValueVisitor<IRuntimeFunctionContext, int>)new VisitorWithState<int, int>(MatchAndLookupValueComparison.Visitor, 0),
                            _dummyRangeState,
                            0),
                           Arg2Visitor);
            }

            // Remaining special types are kept as their type code so the comparison visitor can
            // match cells of the same special kind.
            return CurryState.Create(Tuple.Create(
                        (IRuntimeValueVisitor<IRuntimeFunctionContext, int>)new VisitorWithState<VariantTypeCode, int>(MatchAndLookupValueComparison.Visitor, specialType),
                        _dummyRangeState,
                        0),
                       Arg2Visitor);
        }

        /// <summary>
        /// Each typed Visit overload captures the first argument as a comparison visitor bound to
        /// that value, then hands off to the range argument. The match type stored here is only a
        /// placeholder until the third argument or the default sets it.
        /// </summary>
        public override CurryState<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int>> Visit(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int> state, bool value)
        {
            return CurryState.Create(Tuple.Create(
                (IRuntimeValueVisitor<IRuntimeFunctionContext, int>)new VisitorWithState<bool, int>(MatchAndLookupValueComparison.Visitor, value),
                _dummyRangeState,
                0),
               Arg2Visitor);
        }

        public override CurryState<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int>> Visit(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int> state, double value)
        {
            return CurryState.Create(Tuple.Create(
                (IRuntimeValueVisitor<IRuntimeFunctionContext, int>)new VisitorWithState<double, int>(MatchAndLookupValueComparison.Visitor, value),
                _dummyRangeState,
                0),
               Arg2Visitor);
        }

        public override CurryState<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int>> Visit(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int> state, int value)
        {
            return CurryState.Create(Tuple.Create(
                (IRuntimeValueVisitor<IRuntimeFunctionContext, int>)new VisitorWithState<int, int>(MatchAndLookupValueComparison.Visitor, value),
                _dummyRangeState,
                0),
               Arg2Visitor);
        }

        public override CurryState<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int>> Visit(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int> state, string value)
        {
            return CurryState.Create(Tuple.Create(
                (IRuntimeValueVisitor<IRuntimeFunctionContext, int>)new VisitorWithState<string, int>(MatchAndLookupValueComparison.Visitor, value),
                _dummyRangeState,
                0),
               Arg2Visitor);
        }

        public override CurryState<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int>> Visit(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int> state, decimal value)
        {
            return CurryState.Create(Tuple.Create(
                (IRuntimeValueVisitor<IRuntimeFunctionContext, int>)new VisitorWithState<decimal, int>(MatchAndLookupValueComparison.Visitor, value),
                _dummyRangeState,
                0),
               Arg2Visitor);
        }

        public override CurryState<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int>> Visit(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int> state, DateTime value)
        {
            return CurryState.Create(Tuple.Create(
                (IRuntimeValueVisitor<IRuntimeFunctionContext, int>)new VisitorWithState<DateTime, int>(MatchAndLookupValueComparison.Visitor, value),
                _dummyRangeState,
                0),
               Arg2Visitor);
        }

        public override CurryState<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int>> Visit(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int> state, Guid value)
        {
            return CurryState.Create(Tuple.Create(
                (IRuntimeValueVisitor<IRuntimeFunctionContext, int>)new VisitorWithState<Guid, int>(MatchAndLookupValueComparison.Visitor, value),
                _dummyRangeState,
                0),
               Arg2Visitor);
        }
    }
}
