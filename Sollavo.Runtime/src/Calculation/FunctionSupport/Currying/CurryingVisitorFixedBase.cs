/*
 * Defines a visitor whose result does not depend on its arguments. Every Visit overload returns
 * one CurryState built in the constructor, and Call skips the arguments and calls GetResult with
 * the default state. The stored state carries default(TState), so whatever state is passed in is
 * dropped at each argument. With the parameterless constructor this visitor stays in charge; with
 * the other constructor, the first argument hands control to the given next visitor.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.FunctionSupport.Currying
{
    public abstract class CurryingVisitorFixedBase<TState> : ICurryingVisitor<TState>
    {
        /// <summary>
        /// Shared by all overloads and built once per instance.
        /// </summary>
        private readonly CurryState<TState> _result;

        public abstract Variant GetResult(IRuntimeFunctionContext context, TState state);

        /// <summary>
        /// Arguments are neither popped nor inspected; the result comes from GetResult alone.
        /// </summary>
        public virtual Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            return GetResult(context, default(TState));
        }

        protected CurryingVisitorFixedBase(ICurryingVisitor<TState> nextVisitor)
        {
            // After any argument the caller switches to nextVisitor, with the state reset to its
            // default.
            _result = new CurryState<TState>(default(TState), nextVisitor);
        }

        protected CurryingVisitorFixedBase()
        {
            // Keeps this visitor current, so this class's GetResult produces the final value.
            _result = new CurryState<TState>(default(TState), this);
        }

        /// <summary>
        /// These overloads are not virtual; subclasses can override only GetResult and Call.
        /// </summary>
        public CurryState<TState> VisitSpecial(IRuntimeFunctionContext context, TState state, VariantTypeCode specialType)
        {
            return _result;
        }

        public CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, double value)
        {
            return _result;
        }

        public CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, int value)
        {
            return _result;
        }

        public CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, string value)
        {
            return _result;
        }

        public CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, bool value)
        {
            return _result;
        }

        public CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, System.Guid value)
        {
            return _result;
        }

        public CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, System.DateTime value)
        {
            return _result;
        }

        public CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, EnhancedValue value)
        {
            return _result;
        }

        public CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, AppDefinedValue value)
        {
            return _result;
        }

        public CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, System.Collections.Generic.IEnumerable<Variant> valueList)
        {
            return _result;
        }

        public CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, byte[] value)
        {
            return _result;
        }

        public CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, decimal value)
        {
            return _result;
        }

        public CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, CalcValueError value)
        {
            return _result;
        }

        public CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, IReference value)
        {
            return _result;
        }

        public CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, IValueArray value)
        {
            return _result;
        }

        public CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, ICellDataArray value)
        {
            return _result;
        }

        public CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, IValueArrayRef value)
        {
            return _result;
        }

        public CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, RuntimeLambda value)
        {
            return _result;
        }
    }
}
