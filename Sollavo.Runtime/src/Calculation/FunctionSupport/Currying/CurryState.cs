using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.FunctionSupport.Currying
{
    /// <summary>
    /// Factory methods for <see cref="CurryState{TState}"/>.
    /// </summary>
    public static class CurryState
    {
        /// <summary>
        /// This lets the compiler infer TState from its arguments.
        /// </summary>
        public static CurryState<TState> Create<TState>(this TState state, ICurryingVisitor<TState> nextVisitor)
        {
            return new CurryState<TState>(state, nextVisitor);
        }

        /// <summary>
        /// Return error.
        /// </summary>
        public static CurryState<TState> ReturnError<TState>(TState state, CalcValueError error)
        {
            // The state is kept. Only the next visitor changes, to one that yields the given
            // error.
            return new CurryState<TState>(state, CurryVisitor<TState>.ReturnError(error));
        }

        /// <summary>
        /// Return <see cref="CalcValueError.InvalidReference"/>
        /// </summary>
        public static CurryState<TState> InvalidReference<TState>(TState state)
        {
            // As with each factory below, the state is kept and the next visitor becomes a shared
            // instance for this TState.
            return new CurryState<TState>(state, CurryVisitor<TState>.InvalidReference);
        }

        /// <summary>
        /// Return <see cref="CalcValueError.InvalidValue"/>
        /// </summary>
        public static CurryState<TState> InvalidValue<TState>(this TState state)
        {
            return new CurryState<TState>(state, CurryVisitor<TState>.InvalidValue);
        }

        /// <summary>
        /// Return <see cref="CalcValueError.InvalidNumber"/>
        /// </summary>
        public static CurryState<TState> InvalidNumber<TState>(TState state)
        {
            return new CurryState<TState>(state, CurryVisitor<TState>.InvalidNumber);
        }

        /// <summary>
        /// Return <see cref="CalcValueError.DivideByZero"/>
        /// </summary>
        public static CurryState<TState> DivideByZero<TState>(TState state)
        {
            return new CurryState<TState>(state, CurryVisitor<TState>.DivideByZero);
        }

        /// <summary>
        /// Return <see cref="CalcValueError.EmptyValue"/>
        /// </summary>
        public static CurryState<TState> EmptyValue<TState>(TState state)
        {
            return new CurryState<TState>(state, CurryVisitor<TState>.EmptyValue);
        }

        /// <summary>
        /// Return <see cref="CalcValueError.StickyEmptyValue"/>
        /// </summary>
        public static CurryState<TState> StickyEmptyValue<TState>(this TState state)
        {
            return new CurryState<TState>(state, CurryVisitor<TState>.StickyEmptyValue);
        }

        /// <summary>
        /// Return a simple value that was provided without modification.
        /// </summary>
        public static CurryState<TState> SimpleReturn<TState>(TState state)
        {
            return new CurryState<TState>(state, CurryVisitor<TState>.SimpleReturn);
        }

        /// <summary>
        /// Raise an suppressible exception.
        /// </summary>
        public static CurryState<TState> Repeat<TState>(this TState state)
        {
            return new CurryState<TState>(state, CurryVisitor<TState>.Repeat);
        }

        /// <summary>
        /// Raise a suppressible exception.
        /// </summary>
        public static CurryState<TState> IgnoreMacro<TState>(TState state)
        {
            return new CurryState<TState>(state, CurryVisitor<TState>.IgnoreMacro);
        }
    }

    /// <summary>
    /// The state carried between visits, together with the visitor that accepts the next argument.
    /// </summary>
    public struct CurryState<TState>
    {
        /// <summary>
        /// These are public mutable fields on a struct. Changing a copy, as
        /// CurryUnresolvedReference does, never affects the original.
        /// </summary>
        public TState State;
        /// <summary>
        /// A null value here means "keep the current visitor" when the cells of a range are
        /// iterated.
        /// </summary>
        public ICurryingVisitor<TState> NextVisitor;

        public CurryState(TState state, ICurryingVisitor<TState> nextVisitor)
        {
            State = state;
            NextVisitor = nextVisitor;
        }
    }
}
