/*
 * Folds a numeric argument into the state with the processing delegate and passes control to the
 * next visitor, while GetResult turns the final state into the result. An error argument skips the
 * processing delegate entirely.
 */
using System;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.FunctionSupport.Currying
{
    public class CurryDouble<TState> : CurryingVisitorResolvedDouble<TState>
    {
        private readonly ICurryingVisitor<TState> _nextVisitor;

        private readonly Func<IRuntimeFunctionContext, TState, double, TState> _function;

        private readonly Func<IRuntimeFunctionContext, TState, Variant> _resultFunc;

        public CurryDouble(Func<IRuntimeFunctionContext, TState, double, TState> processArgument, Func<IRuntimeFunctionContext, TState, Variant> returnResult, ICurryingVisitor<TState> nextVisitor)
        {
            _nextVisitor = nextVisitor;
            _resultFunc = returnResult;
            _function = processArgument;
        }

        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, double value)
        {
            return new CurryState<TState> {State = _function(context,state,value), NextVisitor = _nextVisitor};
        }

        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, CalcValueError value)
        {
            // An error argument leaves the state unchanged and switches to the visitor from
            // CurryVisitor.ReturnError. That visitor carries the original error code, not a
            // generic invalid-value error.
            return new CurryState<TState> {State = state, NextVisitor = CurryVisitor<TState>.ReturnError(value)};
        }

        public override Variant GetResult(IRuntimeFunctionContext context, TState state)
        {
            return _resultFunc(context,state);
        }
    }
}
