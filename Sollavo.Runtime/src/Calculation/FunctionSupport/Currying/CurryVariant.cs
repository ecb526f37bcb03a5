/*
 * Turns each incoming function argument, whatever its runtime type, into a Variant and folds it
 * into a caller-defined state. Every typed Visit overload wraps its value through
 * RuntimeValueProxy.Proxy and passes the context, the current state and that Variant to the
 * argument delegate. It then returns a CurryState holding the new state and the next visitor fixed
 * at construction, so the chain advances one step per argument. Special markers go through
 * VisitSpecial instead, and GetResult hands the state left at the end to the result delegate.
 */
using System;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.FunctionSupport.Currying
{
    /// <summary>
    /// The next visitor returned is the same whatever type the argument has, so any handling that
    /// depends on type belongs in the argument delegate, which always sees a single Variant.
    /// </summary>
    public class CurryVariant<TState> : CurryingVisitorResolvedValue<TState>
    {
        /// <summary>
        /// processArgument folds one argument into the state and returns the new state;
        /// returnResult turns the final state into the function's value; nextVisitor is handed back
        /// after each argument so it receives the following one.
        /// </summary>
        public CurryVariant( Func<IRuntimeFunctionContext, TState, Variant, TState> processArgument, Func<IRuntimeFunctionContext, TState, Variant> returnResult, ICurryingVisitor<TState> nextVisitor )
        {
            _nextVisitor = nextVisitor;
            _resultFunc = returnResult;
            _function = processArgument;
        }

        public override CurryState<TState> Visit( IRuntimeFunctionContext context, TState state, double value )
        {
            // The state is replaced rather than changed in place: the delegate's return value
            // becomes the new CurryState's State, so TState can be an immutable type such as a
            // Tuple.
            return new CurryState<TState> { State = _function( context, state, RuntimeValueProxy.Proxy.CreateValue( value ) ), NextVisitor = _nextVisitor };
        }

        public override CurryState<TState> Visit( IRuntimeFunctionContext context, TState state, AppDefinedValue value )
        {
            return new CurryState<TState> { State = _function( context, state, RuntimeValueProxy.Proxy.CreateValue( value ) ), NextVisitor = _nextVisitor };
        }

        public override CurryState<TState> Visit( IRuntimeFunctionContext context, TState state, int value )
        {
            return new CurryState<TState> { State = _function( context, state, RuntimeValueProxy.Proxy.CreateValue( value ) ), NextVisitor = _nextVisitor };
        }

        public override CurryState<TState> Visit( IRuntimeFunctionContext context, TState state, bool value )
        {
            return new CurryState<TState> { State = _function( context, state, RuntimeValueProxy.Proxy.CreateValue( value ) ), NextVisitor = _nextVisitor };
        }

        public override CurryState<TState> Visit( IRuntimeFunctionContext context, TState state, Guid value )
        {
            return new CurryState<TState> { State = _function( context, state, RuntimeValueProxy.Proxy.CreateValue( value ) ), NextVisitor = _nextVisitor };
        }

        public override CurryState<TState> Visit( IRuntimeFunctionContext context, TState state, DateTime value )
        {
            return new CurryState<TState> { State = _function( context, state, RuntimeValueProxy.Proxy.CreateValue( value ) ), NextVisitor = _nextVisitor };
        }

        public override CurryState<TState> Visit( IRuntimeFunctionContext context, TState state, decimal value )
        {
            return new CurryState<TState> { State = _function( context, state, RuntimeValueProxy.Proxy.CreateValue( value ) ), NextVisitor = _nextVisitor };
        }

        public override CurryState<TState> Visit( IRuntimeFunctionContext context, TState state, string value )
        {
            return new CurryState<TState> { State = _function( context, state, RuntimeValueProxy.Proxy.CreateValue( value ) ), NextVisitor = _nextVisitor };
        }

        public override CurryState<TState> Visit( IRuntimeFunctionContext context, TState state, byte[] value )
        {
            return new CurryState<TState> { State = _function( context, state, RuntimeValueProxy.Proxy.CreateValue( value ) ), NextVisitor = _nextVisitor };
        }

        public override CurryState<TState> Visit( IRuntimeFunctionContext context, TState state, CalcValueError value )
        {
            return new CurryState<TState> { State = _function( context, state, RuntimeValueProxy.Proxy.CreateValue( value ) ), NextVisitor = _nextVisitor };
        }

        public override CurryState<TState> Visit( IRuntimeFunctionContext context, TState state, EnhancedValue value )
        {
            return new CurryState<TState> { State = _function( context, state, RuntimeValueProxy.Proxy.CreateValue( value ) ), NextVisitor = _nextVisitor };
        }

        public override CurryState<TState> Visit( IRuntimeFunctionContext context, TState state, ICellDataArray value )
        {
            return new CurryState<TState> { State = _function( context, state, RuntimeValueProxy.Proxy.CreateValue( value ) ), NextVisitor = _nextVisitor };
        }

        /// <summary>
        /// A list is collapsed into one Variant by CreateValueFromList rather than passed element
        /// by element, so processArgument sees the whole list as a single argument.
        /// </summary>
        public override CurryState<TState> Visit( IRuntimeFunctionContext context, TState state, System.Collections.Generic.IEnumerable<Variant> valueList )
        {
            return new CurryState<TState> { State = _function( context, state, RuntimeValueProxy.Proxy.CreateValueFromList( valueList ) ), NextVisitor = _nextVisitor };
        }

        public override CurryState<TState> Visit( IRuntimeFunctionContext context, TState state, IValueArray value )
        {
            return new CurryState<TState> { State = _function( context, state, RuntimeValueProxy.Proxy.CreateValue( value ) ), NextVisitor = _nextVisitor };
        }

        /// <summary>
        /// Maps each supported marker to its shared RuntimeValueProxy value, so processArgument can
        /// test or forward it like any other Variant.
        /// </summary>
        public override CurryState<TState> VisitSpecial( IRuntimeFunctionContext context, TState state, VariantTypeCode specialType )
        {
            Variant arg;
            switch( specialType )
            {
            case VariantTypeCode.Unset:
                arg = RuntimeValueProxy.Unset;
                break;
            case VariantTypeCode.Empty:
                arg = RuntimeValueProxy.Empty;
                break;
            case VariantTypeCode.StickyEmpty:
                arg = RuntimeValueProxy.StickyEmpty;
                break;
            case VariantTypeCode.FailedMatch:
                arg = RuntimeValueProxy.FailedMatch;
                break;
            // Any other code throws before the delegate runs, so no state change happens for it.
            default:
                throw new ArgumentOutOfRangeException( "specialType" );
            }

            return new CurryState<TState> { State = _function( context, state, arg ), NextVisitor = _nextVisitor };
        }

        /// <summary>
        /// The result is built from the accumulated state alone; arguments affect it only through
        /// what processArgument stored in that state.
        /// </summary>
        public override Variant GetResult( IRuntimeFunctionContext context, TState state )
        {
            return _resultFunc( context, state );
        }

        /// <summary>
        /// Shared by every Visit overload and VisitSpecial; the chain's order is fixed when the
        /// visitor is built.
        /// </summary>
        private readonly ICurryingVisitor<TState> _nextVisitor;

        private readonly Func<IRuntimeFunctionContext, TState, Variant, TState> _function;
        private readonly Func<IRuntimeFunctionContext, TState, Variant> _resultFunc;
    }
}
