/*
 * Provides the default visitor that folds a function's arguments, one at a time, into a state and
 * then asks the current visitor for the result. Each argument's Accept call reaches a Visit
 * overload for the argument's type. It returns the new state together with the visitor that
 * handles the following argument; a null next visitor keeps the current one. Every overload a
 * subclass does not override turns its input into an InvalidValue error, which swaps in an
 * error-returning visitor and leaves the state unchanged. Enhanced values and array items are
 * unwrapped and re-dispatched, and arrays outside elementwise evaluation are handed to an
 * elementwise visitor.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.FunctionSupport.Currying
{
    public abstract class CurryingVisitorBase<TState> : ICurryingVisitor<TState>
    {
        public virtual CurryState<TState> StartState()
        {
            return new CurryState<TState>(default(TState), this);
        }

        /// <summary>
        /// Same fold as Call, but over a plain sequence. With no arguments, GetResult runs on this
        /// visitor with the default state, which by default yields InvalidValue.
        /// </summary>
        public Variant CallWithEnumerable(IRuntimeFunctionContext context, System.Collections.Generic.IEnumerable<Sollavo.Core.Values.Variant> arguments)
        {
            CurryState<TState> state = StartState();
            var resultingVisitor = (ICurryingVisitor<TState>)this;

            foreach (var variant in arguments)
            {
                // Each argument goes to the visitor chosen by the previous step, so a two-step
                // binary function sends its second argument to the visitor returned by the first.
                state = variant.Accept(context, state.State, resultingVisitor);
                resultingVisitor = state.NextVisitor ?? resultingVisitor;
            }

            return resultingVisitor.GetResult(context, state.State);
        }

        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            var state = StartState();
            var resultingVisitor = (ICurryingVisitor<TState>)this;

            while (arguments.HasArgsRemaining)
            {
                // PopArg consumes the arguments, so HasArgsRemaining is false once the call
                // returns.
                state = arguments.PopArg().Accept(context, state.State, resultingVisitor);
                resultingVisitor = state.NextVisitor ?? resultingVisitor;
            }

            return resultingVisitor.GetResult(context, state.State);
        }

        /// <summary>
        /// Reached when a subclass does not override it, including on a call with no arguments.
        /// </summary>
        public virtual Variant GetResult(IRuntimeFunctionContext context, TState state)
        {
            return RuntimeValueProxy.RuntimeErrorInvalidValue;
        }

        /// <summary>
        /// Special type codes such as Unset are rejected unless a subclass maps them to a value.
        /// </summary>
        public virtual CurryState<TState> VisitSpecial(IRuntimeFunctionContext context, TState state, VariantTypeCode specialType)
        {
            return Visit(context, state, CalcValueError.InvalidValue);
        }

        public virtual CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, double value)
        {
            return Visit(context, state, CalcValueError.InvalidValue);
        }

        public virtual CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, int value)
        {
            return Visit(context, state, CalcValueError.InvalidValue);
        }

        public virtual CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, string value)
        {
            return Visit(context, state, CalcValueError.InvalidValue);
        }

        public virtual CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, bool value)
        {
            return Visit(context, state, CalcValueError.InvalidValue);
        }

        public virtual CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, System.Guid value)
        {
            return Visit(context, state, CalcValueError.InvalidValue);
        }

        public virtual CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, System.DateTime value)
        {
            return Visit(context, state, CalcValueError.InvalidValue);
        }

        public virtual CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, EnhancedValue value)
        {
            // Unwraps the inner value and dispatches it again to this visitor with the same state.
            return value.Value.Accept(context, state, this);
        }

        public virtual CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, AppDefinedValue value)
        {
            // An ignored macro value is not treated as an error; the state is carried on through
            // CurryState.IgnoreMacro.
            if (value.AppTypeNum == RuntimeAppDefinedValue.IgnoredMacro)
            {
                return CurryState.IgnoreMacro(state);
            }

            return Visit(context, state, CalcValueError.InvalidValue);
        }

        public virtual CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, System.Collections.Generic.IEnumerable<Variant> valueList)
        {
            return Visit(context, state, CalcValueError.InvalidValue);
        }

        public virtual CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, byte[] value)
        {
            return Visit(context, state, CalcValueError.InvalidValue);
        }

        public virtual CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, decimal value)
        {
            return Visit(context, state, CalcValueError.InvalidValue);
        }

        public virtual CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, CalcValueError value)
        {
            // Common sink of the default overloads: the state is kept, and the next visitor
            // becomes one that returns this error.
            return new CurryState<TState>(state, CurryVisitor<TState>.ReturnError(value));
        }

        public virtual CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, IReference value)
        {
            return Visit(context, state, CalcValueError.InvalidValue);
        }

        public virtual CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, IValueArray value)
        {
            // Inside elementwise evaluation only the item at the current position is visited; a
            // position outside the array's range is treated as an unset value.
            if (context.InElementwiseArrayEvaluation)
            {
                var pos = context.ElementwiseArrayPosition;
                if (!value.Range.Contains(pos))
                {
                    return VisitSpecial(context, state, VariantTypeCode.Unset);
                }

                return value.GetItem(pos).Accept(context, state, this);
            }

            // Otherwise control passes to an ElementwiseCurryingVisitor that holds this visitor,
            // the current state and the array.
            return new CurryState<TState>(state, new ElementwiseCurryingVisitor<TState>(this, state, value));
        }

        public virtual CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, ICellDataArray value)
        {
            // Cell data arrays are visited through their value array.
            return Visit(context, state, value.ValueArray);
        }

        public virtual CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, IValueArrayRef value)
        {
            return Visit(context, state, CalcValueError.InvalidValue);
        }

        public virtual CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, RuntimeLambda value)
        {
            return Visit(context, state, CalcValueError.InvalidValue);
        }
    }
}
