/*
 * Computes a logical AND over all arguments by folding them into one LogicalAggregatorState
 * through the currying visitor base. StartState creates the state, the Visit overloads update it
 * for boolean, text, array, empty and range values, and GetResult turns it into TRUE, FALSE or an
 * invalid-value error. Value moves from Initial to True or False, and once it is False it stays
 * False. AggregationCount records how many values took part. InRange is raised only while the base
 * class walks a matrix cell or cell range, and HasRange records that a matrix cell was visited.
 */
using System;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.Calculation.Functions
{
    /// <summary>
    /// Implementation of the runtime (non-bytecode) AND function.
    /// </summary>
    [FunctionMetadata(FunctionNameID.AND)]
    public class RuntimeFunctionAnd : CurryingVisitorResolvedBool<LogicalAggregatorState>, IRuntimeFunction
    {
        public RuntimeFunctionAnd()
        {
            // Lets the base class walk cell-range arguments through VisitCellRange.
            CellRangeVisitAllowed = true;
        }

        public override CurryState<LogicalAggregatorState> StartState()
        {
            // A fresh state for each evaluation: Initial means no boolean has been seen yet, and a
            // zero count makes GetResult report an invalid value.
            return CurryState.Create(new LogicalAggregatorState
            {
                InRange = false,
                AggregationCount = 0,
                Value = LogicalAggregatorValue.Initial,
            },
            this);
        }

        protected override CurryState<LogicalAggregatorState> VisitMatrixCell(IRuntimeFunctionContext context, LogicalAggregatorState state, ICell matrixCell)
        {
            // InRange is raised only for the base call and is cleared on the returned state.
            // HasRange stays set so GetResult can tell that a matrix cell was part of the input.
            state.InRange = true;
            var curryState = base.VisitMatrixCell(context, state, matrixCell);
            curryState.State.InRange = false;
            curryState.State.HasRange = true;
            return curryState;
        }

        protected override CurryState<LogicalAggregatorState> VisitCellRange(IRuntimeFunctionContext context, LogicalAggregatorState state, ISheet sheet, Core.Matrix.MatrixRange range)
        {
            // Marks range traversal but, unlike VisitMatrixCell, leaves HasRange unchanged.
            state.InRange = true;
            var curryState = base.VisitCellRange(context, state, sheet, range);
            curryState.State.InRange = false;
            return curryState;
        }

        public override CurryState<LogicalAggregatorState> Visit(IRuntimeFunctionContext context, LogicalAggregatorState state, IValueArray value)
        {
            // Rows/cols in AND/OR shouldn't be dereferenced
            state.InRange = false;

            // An array argument moves an Initial result to True before the base visits its
            // elements, so after that only a false element can turn the result to FALSE.
            switch (state.Value)
            {
                case LogicalAggregatorValue.Initial:
                    state.Value = LogicalAggregatorValue.True;
                    break;
            }

            return base.Visit(context, state, value);
        }

        public override CurryState<LogicalAggregatorState> Visit(IRuntimeFunctionContext context, LogicalAggregatorState state, bool value)
        {
            switch (state.Value)
            {
                // Example AND(TRUE, "0"): TRUE moves Initial to True with count 1. The text "0"
                // parses as integer zero, becomes false, and moves True to False with count 2, so
                // GetResult returns FALSE.
                case LogicalAggregatorValue.Initial:
                    state.Value = value ? LogicalAggregatorValue.True : LogicalAggregatorValue.False;
                    // Every branch ends in the False case, so each boolean is counted exactly once
                    // whatever the current value.
                    goto case LogicalAggregatorValue.False;
                case LogicalAggregatorValue.True:
                    if (!value)
                    {
                        state.Value = LogicalAggregatorValue.False;
                        goto case LogicalAggregatorValue.False;
                    }
                    goto case LogicalAggregatorValue.False;
                case LogicalAggregatorValue.False:
                    state.AggregationCount++;
                    return CurryState.Create(state, this);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public override CurryState<LogicalAggregatorState> Visit(IRuntimeFunctionContext context, LogicalAggregatorState state, string value)
        {
            int intResult;
            // Text that parses as an integer counts as a boolean by zero or non-zero, so "2" is
            // true. Otherwise Boolean.TryParse accepts true/false text, and any other text is
            // skipped without being counted.
            if (Int32.TryParse(value, out intResult))
            {
                var boolResult = intResult != 0;
                return Visit(context, state, boolResult);
            }

            bool boolResult2;
            if (Boolean.TryParse(value, out boolResult2))
                return Visit(context, state, boolResult2);

            return CurryState.Create(state, this);
        }

        public override Variant GetResult(IRuntimeFunctionContext context, LogicalAggregatorState state)
        {
            // If nothing was counted, for example only skipped text or missing cells, the result
            // is an invalid-value error rather than a boolean.
            if (state.AggregationCount == 0)
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            switch (state.Value)
            {
                case LogicalAggregatorValue.True:
                    return Variant.True;
                case LogicalAggregatorValue.False:
                    return Variant.False;
                // Initial with a nonzero count is reported as an error when a matrix cell was
                // visited, and as FALSE otherwise.
                case LogicalAggregatorValue.Initial:
                    if (state.HasRange)
                        return RuntimeValueProxy.RuntimeErrorInvalidValue;
                    // If all cells are empty/missing, then AND should return false
                    return Variant.False;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public override CurryState<LogicalAggregatorState> VisitSpecial(IRuntimeFunctionContext context, LogicalAggregatorState state, VariantTypeCode specialType)
        {
            switch (specialType)
            {
                // Empty and unset values force the result to False and are counted, so a single
                // empty argument makes AND false.
                case VariantTypeCode.Empty:
                case VariantTypeCode.Unset:
                    state.Value = LogicalAggregatorValue.False;
                    state.AggregationCount++;
                    return CurryState.Create(state, this);
                case VariantTypeCode.Marker:
                    // Marker values are left to the base visitor.
                    return base.VisitSpecial(context, state, specialType);
                default:
                    throw new ArgumentOutOfRangeException("specialType");
            }
        }

        /// <summary>
        /// Missing cells leave the state unchanged and are not counted.
        /// </summary>
        protected override CurryState<LogicalAggregatorState> VisitMissingMatrixCell(IRuntimeFunctionContext context, LogicalAggregatorState state, ISheet sheet, Core.Matrix.MatrixPos pos)
        {
            return CurryState.Create(state, this);
        }
    }
}
