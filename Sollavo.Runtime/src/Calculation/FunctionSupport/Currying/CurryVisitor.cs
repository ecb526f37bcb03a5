/*
 * Supplies ready-made currying visitors that end an argument chain. The generic
 * CurryVisitor<TState> caches one visitor per runtime error and empty marker, each returning a
 * fixed Variant. It also offers visitors that compute the result from the state through a delegate
 * or wrap the state itself, and ReturnError picks among the error visitors by error code. The
 * non-generic CurryVisitor adds factories for Tuple states whose result comes from CurryResult,
 * plus a visitor that returns a Variant state unchanged.
 */
namespace Sollavo.Runtime.Calculation.FunctionSupport.Currying
{
    using Sollavo.Core.Values;
    using Sollavo.Runtime.Calculation.Values;
    using Sollavo.Runtime.Calculation.Values.Arrays;
    using System;

    public static class CurryVisitor<TState>
    {
        /// <summary>
        /// Returns the shared cached instance for a code, so repeated calls with one code give the
        /// same visitor; Null maps to RuntimeErrorNull, and codes without a case throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static ICurryingVisitor<TState> ReturnError(CalcValueError error)
        {
            switch (error)
            {
                case CalcValueError.InvalidName:
                    return InvalidName;

                case CalcValueError.InvalidReference:
                    return InvalidReference;

                case CalcValueError.InvalidValue:
                    return InvalidValue;

                case CalcValueError.Null:
                    return RuntimeErrorNull;

                case CalcValueError.DivideByZero:
                    return DivideByZero;

                case CalcValueError.InvalidNumber:
                    return InvalidNumber;

                case CalcValueError.NotAvailable:
                    return NotAvailable;

                case CalcValueError.NotImplemented:
                    return NotImplemented;

                case CalcValueError.ParseError:
                    return ParseError;
            }
            throw new ArgumentOutOfRangeException("error");
        }

        /// <summary>
        /// Each call creates a new visitor around the delegate, unlike the cached fields below.
        /// </summary>
        public static ICurryingVisitor<TState> CalculatedReturn(Func<IRuntimeFunctionContext, TState, Variant> returnFunction) =>
            new CurryFinalValue(returnFunction);

        public static readonly ICurryingVisitor<TState> Repeat = null;
        public static readonly ICurryingVisitor<TState> EmptyValue = new RuntimeErrorVisitor(RuntimeValueProxy.Empty);
        public static readonly ICurryingVisitor<TState> StickyEmptyValue = new RuntimeErrorVisitor(RuntimeValueProxy.StickyEmpty);
        public static readonly ICurryingVisitor<TState> InvalidValue = new RuntimeErrorVisitor(RuntimeValueProxy.RuntimeErrorInvalidValue);
        public static readonly ICurryingVisitor<TState> DivideByZero = new RuntimeErrorVisitor(RuntimeValueProxy.RuntimeErrorDivideByZero);
        public static readonly ICurryingVisitor<TState> InvalidNumber = new RuntimeErrorVisitor(RuntimeValueProxy.RuntimeErrorInvalidNumber);
        public static readonly ICurryingVisitor<TState> InvalidName = new RuntimeErrorVisitor(RuntimeValueProxy.RuntimeErrorInvalidName);
        public static readonly ICurryingVisitor<TState> InvalidReference = new RuntimeErrorVisitor(RuntimeValueProxy.RuntimeErrorInvalidReference);
        public static readonly ICurryingVisitor<TState> ParseError = new RuntimeErrorVisitor(RuntimeValueProxy.RuntimeErrorParseError);
        public static readonly ICurryingVisitor<TState> NotImplemented = new RuntimeErrorVisitor(RuntimeValueProxy.RuntimeErrorNotImplemented);
        public static readonly ICurryingVisitor<TState> NotAvailable = new RuntimeErrorVisitor(RuntimeValueProxy.RuntimeErrorNotAvailable);
        public static readonly ICurryingVisitor<TState> RuntimeErrorNull = new RuntimeErrorVisitor(RuntimeValueProxy.RuntimeErrorNull);
        /// <summary>
        /// Built once, when the class's statics are initialized, from the IgnoredMacro tag and
        /// Empty, and returned for every state.
        /// </summary>
        public static readonly ICurryingVisitor<TState> IgnoreMacro = new RuntimeErrorVisitor(RuntimeValueProxy.Proxy.CreateValue(AppDefinedValue.Create(RuntimeAppDefinedValue.IgnoredMacro, RuntimeValueProxy.Empty)));
        /// <summary>
        /// Must stay below InvalidValue: static field initializers run in textual order and
        /// CurrySimpleFinalValue's constructor reads InvalidValue, so moving this line above it
        /// would pass null to the base.
        /// </summary>
        public static readonly ICurryingVisitor<TState> SimpleReturn = new CurrySimpleFinalValue();

        /// <summary>
        /// Passes InvalidValue to the fixed base and evaluates the delegate on every GetResult call
        /// with that call's state.
        /// </summary>
        private class CurryFinalValue : CurryingVisitorFixedBase<TState>
        {
            private readonly Func<IRuntimeFunctionContext, TState, Variant> _returnFunction;

            public CurryFinalValue(Func<IRuntimeFunctionContext, TState, Variant> returnFunction) : base(InvalidValue)
            {
                _returnFunction = returnFunction;
            }

            public override Variant GetResult(IRuntimeFunctionContext context, TState state) => 
                _returnFunction.Invoke(context, state);
        }

        /// <summary>
        /// Wraps the accumulated state itself with Variant.Create, for chains whose state already
        /// is the answer.
        /// </summary>
        private class CurrySimpleFinalValue : CurryingVisitorFixedBase<TState>
        {
            public CurrySimpleFinalValue() : base(InvalidValue)
            {
            }

            public override Variant GetResult(IRuntimeFunctionContext context, TState state) => 
                Variant.Create<TState>(state);
        }

        /// <summary>
        /// Uses the base's parameterless constructor and ignores context and state, giving the
        /// value fixed at construction every time.
        /// </summary>
        private class RuntimeErrorVisitor : CurryingVisitorFixedBase<TState>
        {
            private readonly Variant _value;

            public RuntimeErrorVisitor(Variant value)
            {
                _value = value;
            }

            public override Variant GetResult(IRuntimeFunctionContext context, TState state) => 
                _value;
        }
    }

    /// <summary>
    /// Counterpart to CurryVisitor&lt;TState&gt; in which TState is given per method rather than
    /// per class.
    /// </summary>
    public static class CurryVisitor
    {
        public static ICurryingVisitor<TState> CalculatedReturn<TState>(Func<IRuntimeFunctionContext, TState, Variant> returnFunction) =>
            new CurryFinalValue<TState>(returnFunction);

        /// <summary>
        /// Return1Of2 through Return3Of3 each build a new final visitor for a Tuple state, taking
        /// the result from the CurryResult method of the same name.
        /// </summary>
        public static ICurryingVisitor<Tuple<T1, T2>> Return1Of2<T1, T2>() =>
            new CurryFinalValue<Tuple<T1, T2>>(CurryResult.Return1Of2<T1, T2>);

        public static ICurryingVisitor<Tuple<T1, T2>> Return2Of2<T1, T2>() =>
            new CurryFinalValue<Tuple<T1, T2>>(CurryResult.Return2Of2<T1, T2>);

        public static ICurryingVisitor<Tuple<T1, T2, T3>> Return1Of3<T1, T2, T3>() =>
            new CurryFinalValue<Tuple<T1, T2, T3>>(CurryResult.Return1Of3<T1, T2, T3>);

        public static ICurryingVisitor<Tuple<T1, T2, T3>> Return2Of3<T1, T2, T3>() =>
            new CurryFinalValue<Tuple<T1, T2, T3>>(CurryResult.Return2Of3<T1, T2, T3>);

        public static ICurryingVisitor<Tuple<T1, T2, T3>> Return3Of3<T1, T2, T3>() =>
            new CurryFinalValue<Tuple<T1, T2, T3>>(CurryResult.Return3Of3<T1, T2, T3>);

        /// <summary>
        /// One shared instance for chains whose state is itself a Variant; GetResult returns that
        /// state as it is, whereas SimpleReturn wraps its state through Variant.Create.
        /// </summary>
        public static ICurryingVisitor<Variant> FinalVariantValue = new CurryVariantFinalValue();

        /// <summary>
        /// Mirrors the private class of the same name in CurryVisitor&lt;TState&gt;; reading
        /// CurryVisitor&lt;TState&gt;.InvalidValue runs that class's static initializers first, so
        /// the base never receives null.
        /// </summary>
        private class CurryFinalValue<TState> : CurryingVisitorFixedBase<TState>
        {
            private readonly Func<IRuntimeFunctionContext, TState, Variant> _returnFunction;

            public CurryFinalValue(Func<IRuntimeFunctionContext, TState, Variant> returnFunction) : base(CurryVisitor<TState>.InvalidValue)
            {
                _returnFunction = returnFunction;
            }

            public override Variant GetResult(IRuntimeFunctionContext context, TState state) => 
                _returnFunction.Invoke(context, state);
        }

        private class CurryVariantFinalValue : CurryingVisitorFixedBase<Variant>
        {
            public CurryVariantFinalValue() : base(CurryVisitor<Variant>.InvalidValue)
            {
            }

            public override Variant GetResult(IRuntimeFunctionContext context, Variant state) => 
                state;
        }
    }
}
