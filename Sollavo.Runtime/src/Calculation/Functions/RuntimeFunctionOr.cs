/*
 * Computes a logical OR over all arguments with the same LogicalAggregatorState fold the AND
 * function uses. StartState begins at Initial with a zero count, the Visit overloads update Value
 * and AggregationCount, and GetResult maps the final state to TRUE, FALSE or an invalid-value
 * error. Once Value is True it stays True. InRange is set only during the base class's walk of a
 * matrix cell or cell range and decides how text and empty values are handled. HasRange records
 * that a matrix cell was visited and affects both elementwise array handling and the final result.
 */
using System;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.Calculation.Functions
{
    /// <summary>
    /// Implementation of the runtime (non-bytecode) OR function.
    /// </summary>
    [FunctionMetadata(FunctionNameID.OR)]
    public class RuntimeFunctionOr : CurryingVisitorResolvedBool<LogicalAggregatorState>, IRuntimeFunction
    {
        public RuntimeFunctionOr()
        {
            // Lets the base class walk cell-range arguments through VisitCellRange.
            CellRangeVisitAllowed = true;
        }

        public override CurryState<LogicalAggregatorState> StartState()
        {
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
            // InRange is raised for the base call only and is cleared on the returned state.
            // HasRange stays set for GetResult and for the elementwise check in the array Visit.
            state.InRange = true;
            var curryState = base.VisitMatrixCell(context, state, matrixCell);
            curryState.State.InRange = false;
            curryState.State.HasRange = true;
            return curryState;
        }

        protected override CurryState<LogicalAggregatorState> VisitCellRange(IRuntimeFunctionContext context, LogicalAggregatorState state, ISheet sheet, MatrixRange range)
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

            // An array argument moves an Initial result to False before its elements are visited,
            // so after that only a true element can make the result TRUE.
            switch (state.Value)
            {
                case LogicalAggregatorValue.Initial:
                    state.Value = LogicalAggregatorValue.False;
                    break;
            }

            // Both conditions are needed: outside elementwise evaluation, or when no matrix cell
            // has been visited, the whole array always goes to the base visitor.
            if (context.InElementwiseArrayEvaluation && state.HasRange)
            {
                var p = context.ElementwiseArrayPosition;
                if (value.Range.Contains(p) && value.GetItem(p).ValueType.TypeNum == 32)
                {
                    // Inside elementwise array evaluation, an argument reference at the current position is skipped.
                    return CurryState.Create(state, this);
                }
            }

            return base.Visit(context, state, value);
        }

        public override CurryState<LogicalAggregatorState> Visit(IRuntimeFunctionContext context, LogicalAggregatorState state, bool value)
        {
            switch (state.Value)
            {
                // Example OR(FALSE, "1"): FALSE moves Initial to False with count 1. "1" parses as
                // integer 1, becomes true, and moves False to True with count 2, so GetResult
                // returns TRUE.
                case LogicalAggregatorValue.Initial:
                    state.Value = value ? LogicalAggregatorValue.True : LogicalAggregatorValue.False;
                    // Every branch ends in the True case, so each boolean is counted exactly once.
                    goto case LogicalAggregatorValue.True;
                case LogicalAggregatorValue.False:
                    if (value)
                    {
                        state.Value = LogicalAggregatorValue.True;
                        goto case LogicalAggregatorValue.True;
                    }
                    goto case LogicalAggregatorValue.True;
                case LogicalAggregatorValue.True:
                    state.AggregationCount++;
                    return CurryState.Create(state, this);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public override CurryState<LogicalAggregatorState> Visit(IRuntimeFunctionContext context, LogicalAggregatorState state, string value)
        {
            // Text is converted to a boolean only when it is not reached through a range walk, and
            // text inside a range goes to the base visitor. Direct text that is neither an integer
            // nor true/false is skipped and not counted.
            if (!state.InRange)
            {
                    int intResult;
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

            return base.Visit(context, state, value);
        }

        public override Variant GetResult(IRuntimeFunctionContext context, LogicalAggregatorState state)
        {
            // If nothing was counted, for example only missing cells or unparseable direct text,
            // the result is an invalid-value error.
            if (state.AggregationCount == 0)
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            switch (state.Value)
            {
                case LogicalAggregatorValue.True:
                    return Variant.True;
                case LogicalAggregatorValue.False:
                    return Variant.False;
                // Initial with a nonzero count is an error if a matrix cell was visited, and FALSE
                // otherwise.
                case LogicalAggregatorValue.Initial:
                    // If all cells are empty/missing, then OR should return false
                    if (state.HasRange)
                        return RuntimeValueProxy.RuntimeErrorInvalidValue;
                    return Variant.False;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public override CurryState<LogicalAggregatorState> VisitSpecial(IRuntimeFunctionContext context, LogicalAggregatorState state, VariantTypeCode specialType)
        {
            switch (specialType)
            {
                case VariantTypeCode.Empty:
                case VariantTypeCode.Unset:
                {
                    // An empty value moves an Initial result to False only when met inside a
                    // range. A direct empty argument is counted but leaves Value alone.
                    if (state.InRange && state.Value == LogicalAggregatorValue.Initial)
                        state.Value = LogicalAggregatorValue.False;
                    state.AggregationCount++;
                    return CurryState.Create(state, this);
                }
                case VariantTypeCode.Marker:
                    // Marker values are left to the base visitor.
                    return base.VisitSpecial(context, state, specialType);
                default:
                    throw new ArgumentOutOfRangeException("specialType");
            }
        }

        protected override CurryState<LogicalAggregatorState> VisitMissingMatrixCell(IRuntimeFunctionContext context, LogicalAggregatorState state, ISheet sheet, MatrixPos pos)
        {
            // Missing matrix cells are neither counted nor allowed to change Value.
            return CurryState.Create(state, this);
        }
    }
}
