/*
 * Lets the variant-wrapping visitor treat an array argument element by element. During an
 * elementwise array evaluation it takes only the element at the current position. Outside one, it
 * defers the array to an ElementwiseCurryingVisitor and leaves the state unchanged.
 */
namespace Sollavo.Runtime.Calculation.FunctionSupport.Currying
{
    using Sollavo.Core.Matrix;
    using Sollavo.Core.Values;
    using Sollavo.Runtime.Calculation.Values.Arrays;
    using System;

    public class CurryVariantSupportElementwiseArray<TState> : CurryVariant<TState>
    {
        public CurryVariantSupportElementwiseArray(Func<IRuntimeFunctionContext, TState, Variant, TState> processArgument, Func<IRuntimeFunctionContext, TState, Variant> returnResult, ICurryingVisitor<TState> nextVisitor) : base(processArgument, returnResult, nextVisitor)
        {
        }

        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, IValueArray value)
        {
            if (context.InElementwiseArrayEvaluation)
            {
                MatrixPos elementwiseArrayPosition = context.ElementwiseArrayPosition;
                if (!value.Range.Contains(elementwiseArrayPosition))
                {
                    // A current position outside the array's range is treated as an Empty
                    // argument, not as an error.
                    return VisitSpecial(context, state, VariantTypeCode.Empty);
                }
                // Accept with this visitor routes the element to the matching typed Visit
                // overload, so processArgument receives that single element's Variant.
                return value.GetItem(elementwiseArrayPosition).Accept<IRuntimeFunctionContext, TState, CurryState<TState>>(context, state, this);
            }
            return new CurryState<TState> { NextVisitor = new ElementwiseCurryingVisitor<TState>(this, state, value), State = state };
        }

        /// <summary>
        /// A cell data array is unwrapped to its value array, so it follows the same elementwise
        /// rules.
        /// </summary>
        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, ICellDataArray value) => 
            this.Visit(context, state, value.ValueArray);
    }
}
