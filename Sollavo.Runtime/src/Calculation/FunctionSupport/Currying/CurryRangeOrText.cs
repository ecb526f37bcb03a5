using System;

using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Core.Values;
using Sollavo.Core.Matrix;

namespace Sollavo.Runtime.Calculation.FunctionSupport.Currying
{
    /// <summary>
    /// A partial implementation of <see cref="ICurryingVisitor{TState}"/> where a range of values is required.
    /// </summary>
    public class CurryRangeOrText<TState> : CurryingVisitorBase<TState>
    {
        /// <summary>
        /// GetResult uses this directly. It is the same delegate given to both inner visitors.
        /// </summary>
        private readonly Func<IRuntimeFunctionContext, TState, Variant> _resultFunc;
        private readonly CurryText<TState> _text;
        private readonly CurryRange<TState> _range;

        /// <param name="processReferenceArgument">Called upon accepting required range value(s).</param>
        /// <param name="processTextArgument">Called upon accepting required text value.</param>
        /// <param name="returnResult">Called to determine the result of the function.</param>
        /// <param name="nextVisitor">The next visitor to obtain from <see cref="CurryState{TState}"/> result. This can be chained to transition between different levels of a function.</param>
        public CurryRangeOrText(Func<IRuntimeFunctionContext, TState, ISheet, MatrixRange, TState> processReferenceArgument, Func<IRuntimeFunctionContext, TState, String, TState> processTextArgument, Func<IRuntimeFunctionContext, TState, Variant> returnResult, ICurryingVisitor<TState> nextVisitor)
        {
            // The result delegate is kept here so that GetResult does not depend on either inner
            // visitor.
            _resultFunc = returnResult;

            // Both inner visitors share returnResult and nextVisitor. After either kind of
            // argument, the chain continues in the same way.
            _text = new CurryText<TState>(processTextArgument, returnResult, nextVisitor);
            // References are resolved to a sheet and range by this visitor and passed to
            // processReferenceArgument.
            _range = new CurryRange<TState>(processReferenceArgument, returnResult, nextVisitor);
        }

        /// <inheritdoc/>
        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, IReference value)
        {
            // Every reference, whether a single cell or a range, goes down the range path and
            // never becomes text.
            return _range.Visit(context, state, value);
        }

        /// <inheritdoc/>
        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, Double value)
        {
            // Numbers, booleans, guids and dates are turned into text by CurryText's formatting
            // rules, so true arrives as "TRUE". Decimal, byte arrays, errors and special values
            // are not forwarded and get CurryingVisitorBase's handling.
            return _text.Visit(context, state, value);
        }

        /// <inheritdoc/>
        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, Int32 value)
        {
            return _text.Visit(context, state, value);
        }

        /// <inheritdoc/>
        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, String value)
        {
            return _text.Visit(context, state, value);
        }

        /// <inheritdoc/>
        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, Boolean value)
        {
            return _text.Visit(context, state, value);
        }

        /// <inheritdoc/>
        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, Guid value)
        {
            return _text.Visit(context, state, value);
        }

        /// <inheritdoc/>
        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, DateTime value)
        {
            return _text.Visit(context, state, value);
        }

        /// <inheritdoc/>
        public override Variant GetResult(IRuntimeFunctionContext context, TState state)
        {
            return _resultFunc.Invoke(context, state);
        }
    }
}
