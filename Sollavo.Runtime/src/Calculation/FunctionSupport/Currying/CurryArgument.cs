/*
 * Builds the visitors that consume a function's arguments one at a time. Each Visit overload folds
 * the incoming argument into a state value and returns a CurryState, which pairs the new state
 * with the visitor for the next argument; GetResult turns the final state into a Variant.
 * CurryArgument supplies adapter delegates, among them tuple helpers that replace one slot of an
 * immutable tuple. CurryArray and CurryBool wrap a caller-supplied processing delegate and result
 * delegate, and CurryColumnBase resolves a column by number or by name before handing off.
 * CurryArraysWithColumns keeps itself as the next visitor while it gathers a persistent stack of
 * arrays and column selections.
 */
using Sollavo.Core.Matrix;
using System;
using Sollavo.Core.Collections;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.FunctionSupport.Currying
{
    /// <summary>
    /// Provides inline creation methods for all the currying visitor types below in the CurryingLibrary
    /// </summary>
    public static class CurryArgument
    {
        /// <summary>
        /// Adapts an Action that changes the state in place into the Func shape the visitors
        /// expect, and returns the same state object. Because the action receives the state by
        /// value, this only carries changes through when TState is a reference type.
        /// </summary>
        public static Func<IRuntimeFunctionContext,TState,TValue,TState> Assign<TState,TValue>(
            Action<IRuntimeFunctionContext,TState,TValue> assign)
        {
            return (context, state, value) =>
                {
                    assign(context,state, value);
                    return state;
                };
        }

        //fairly redundant, but added for completeness.
        public static TState Assign<TState>(IRuntimeFunctionContext context,TState state, TState value)
        {
            // The incoming value replaces the whole state; the previous state and the context are
            // ignored.
            return value;
        }

        # region Tuple helpers. Not the prettiest code, but the cases that arise are pretty rare 

        /// <summary>
        /// Returns a new tuple with the first item replaced. For example, Assign1Of2(ctx, (1,"a"),
        /// 5) gives (5,"a"), and Assign1Of2(ctx, null, 5) gives (5, default(T2)). The helpers below
        /// follow the same pattern for the other slot and tuple sizes.
        /// </summary>
        public static Tuple<T1,T2> Assign1Of2<T1,T2>(IRuntimeFunctionContext context,Tuple<T1,T2> state, T1 value)
        {
            // A null state means no argument has been stored yet, so the other slots start at
            // their default values.
            if (state == null)
            {
                return Tuple.Create(value, default(T2));
            }

            return Tuple.Create(value,state.Item2);
        }

        public static Tuple<T1,T2> Assign2Of2<T1,T2>(IRuntimeFunctionContext context,Tuple<T1,T2> state, T2 value)
        {
            if (state == null)
            {
                return Tuple.Create(default(T1), value);
            }

            return Tuple.Create(state.Item1,value);
        }
        
        /// <summary>
        /// The three-item forms copy the two untouched items from the old tuple, or use defaults
        /// when the state is null.
        /// </summary>
        public static Tuple<T1,T2,T3> Assign1Of3<T1,T2,T3>(IRuntimeFunctionContext context,Tuple<T1,T2,T3> state, T1 value)
        {
            if (state == null)
            {
                return Tuple.Create(value, default(T2), default(T3));
            }

            return Tuple.Create(value,state.Item2,state.Item3);
        }

        public static Tuple<T1,T2,T3> Assign2Of3<T1,T2,T3>(IRuntimeFunctionContext context,Tuple<T1,T2,T3> state, T2 value)
        {
            if (state == null)
            {
                return Tuple.Create(default(T1), value, default(T3));
            }

            return Tuple.Create(state.Item1,value,state.Item3);
        }

        public static Tuple<T1,T2,T3> Assign3Of3<T1,T2,T3>(IRuntimeFunctionContext context,Tuple<T1,T2,T3> state, T3 value)
        {
            if (state == null)
            {
                return Tuple.Create(default(T1), default(T2), value);
            }

            return Tuple.Create(state.Item1,state.Item2,value);
        }

        /// <summary>
        /// The four-item forms follow the same pattern: one slot gets the value, and the rest are
        /// copied or defaulted.
        /// </summary>
        public static Tuple<T1,T2,T3,T4> Assign1Of4<T1,T2,T3,T4>(IRuntimeFunctionContext context,Tuple<T1,T2,T3,T4> state, T1 value)
        {
            if (state == null)
            {
                return Tuple.Create(value, default(T2), default(T3), default(T4));
            }

            return Tuple.Create(value,state.Item2,state.Item3,state.Item4);
        }

        public static Tuple<T1,T2,T3,T4> Assign2Of4<T1,T2,T3,T4>(IRuntimeFunctionContext context,Tuple<T1,T2,T3,T4> state, T2 value)
        {
            if (state == null)
            {
                return Tuple.Create(default(T1), value, default(T3), default(T4));
            }

            return Tuple.Create(state.Item1,value,state.Item3,state.Item4);
        }

        public static Tuple<T1,T2,T3,T4> Assign3Of4<T1,T2,T3,T4>(IRuntimeFunctionContext context,Tuple<T1,T2,T3,T4> state, T3 value)
        {
            if (state == null)
            {
                return Tuple.Create(default(T1), default(T2), value, default(T4));
            }

            return Tuple.Create(state.Item1,state.Item2,value,state.Item4);
        }

        public static Tuple<T1,T2,T3,T4> Assign4Of4<T1,T2,T3,T4>(IRuntimeFunctionContext context,Tuple<T1,T2,T3,T4> state, T4 value)
        {
            if (state == null)
            {
                return Tuple.Create(default(T1), default(T2), default(T3), value);
            }

            return Tuple.Create(state.Item1,state.Item2,state.Item3,value);
        }

        /// <summary>
        /// The five-item forms behave the same way; for example, Assign3Of5 with a null state gives
        /// (default, default, value, default, default).
        /// </summary>
        public static Tuple<T1,T2,T3,T4,T5> Assign1Of5<T1,T2,T3,T4,T5>(IRuntimeFunctionContext context,Tuple<T1,T2,T3,T4,T5> state, T1 value)
        {
            if (state == null)
            {
                return Tuple.Create(value, default(T2), default(T3), default(T4), default(T5));
            }

            return Tuple.Create(value,state.Item2,state.Item3,state.Item4,state.Item5);
        }

        public static Tuple<T1,T2,T3,T4,T5> Assign2Of5<T1,T2,T3,T4,T5>(IRuntimeFunctionContext context,Tuple<T1,T2,T3,T4,T5> state, T2 value)
        {
            if (state == null)
            {
                return Tuple.Create(default(T1), value, default(T3), default(T4), default(T5));
            }

            return Tuple.Create(state.Item1,value,state.Item3,state.Item4,state.Item5);
        }

        public static Tuple<T1,T2,T3,T4,T5> Assign3Of5<T1,T2,T3,T4,T5>(IRuntimeFunctionContext context,Tuple<T1,T2,T3,T4,T5> state, T3 value)
        {
            if (state == null)
            {
                return Tuple.Create(default(T1), default(T2), value, default(T4), default(T5));
            }

            return Tuple.Create(state.Item1,state.Item2,value,state.Item4,state.Item5);
        }

        public static Tuple<T1,T2,T3,T4,T5> Assign4Of5<T1,T2,T3,T4,T5>(IRuntimeFunctionContext context,Tuple<T1,T2,T3,T4,T5> state, T4 value)
        {
            if (state == null)
            {
                return Tuple.Create(default(T1), default(T2), default(T3), value, default(T5));
            }

            return Tuple.Create(state.Item1,state.Item2,state.Item3,value,state.Item5);
        }

        public static Tuple<T1,T2,T3,T4,T5> Assign5Of5<T1,T2,T3,T4,T5>(IRuntimeFunctionContext context,Tuple<T1,T2,T3,T4,T5> state, T5 value)
        {
            if (state == null)
            {
                return Tuple.Create(default(T1), default(T2), default(T3), default(T4), value);
            }

            return Tuple.Create(state.Item1,state.Item2,state.Item3,state.Item4,value);
        }

        #endregion
    }

    /// <summary>
    /// Assigns and evaluates array values to return results
    /// </summary>
    public class CurryArray<TState>: CurryingVisitorResolvedValue<TState>
    {
        /// <summary>
        /// This visitor handles the argument after this one. It is handed back in every CurryState
        /// produced by an accepted array.
        /// </summary>
        protected readonly ICurryingVisitor<TState> _nextVisitor;
        /// <summary>
        /// Folds an array argument into the state and returns the new state.
        /// </summary>
        protected readonly Func<IRuntimeFunctionContext,TState,IValueArray,TState> _function;

        /// <summary>
        /// Turns the state into the function's result once the argument list ends at this visitor.
        /// </summary>
        protected readonly Func<IRuntimeFunctionContext,TState,Variant> _resultFunc;

        public CurryArray(Func<IRuntimeFunctionContext,TState,IValueArray,TState> processArgument,Func<IRuntimeFunctionContext,TState,Variant> returnResult, ICurryingVisitor<TState> nextVisitor)
        {
            _nextVisitor = nextVisitor;
            _resultFunc = returnResult;
            _function = processArgument;
        }

        /// <summary>
        /// An array argument is folded into the state, and control moves on to _nextVisitor.
        /// </summary>
        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, IValueArray value)
        {
            return new CurryState<TState> {State = _function(context, state, value), NextVisitor = _nextVisitor};
        }
        
        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, CalcValueError value)
        {
            // Any error argument is replaced by the invalid-value error before the base class
            // handles it, so the original error code is not passed on.
            return base.Visit(context, state, CalcValueError.InvalidValue);
        }

        public override Variant GetResult(IRuntimeFunctionContext context,TState state)
        {
                return _resultFunc(context, state);
        }
    }

    /// <summary>
    /// Accepts any argument without exception and just handles values.
    /// </summary>
    public class CurryArraySpecial<TState> : CurryArray<TState>
    {
        public CurryArraySpecial(Func<IRuntimeFunctionContext, TState, IValueArray, TState> processArgument, Func<IRuntimeFunctionContext, TState, Variant> returnResult, ICurryingVisitor<TState> nextVisitor)
            : base(processArgument, returnResult, nextVisitor)
        {
        }

        /// <summary>
        /// A special argument, such as an empty one, reaches the processing delegate as a null
        /// array. The delegate must therefore accept null, and processing continues with
        /// _nextVisitor as for a real array.
        /// </summary>
        public override CurryState<TState> VisitSpecial(IRuntimeFunctionContext context,TState state, VariantTypeCode specialType)
        {

            return new CurryState<TState> { State = _function(context, state, null), NextVisitor = _nextVisitor };
        }

    }

    /// <summary>
    /// Fixes the state to a two-item tuple, so callers can state the tuple types once; the
    /// behaviour is exactly that of CurryArray.
    /// </summary>
    public class CurryArray<T1,T2> : CurryArray<Tuple<T1,T2>> 
    {
         /// <summary>
        /// Cannot be statically passed as a function to the constructor, because
        /// C# cannot resolve the lambda expression.
        /// </summary>
        public CurryArray(Func<IRuntimeFunctionContext, Tuple<T1, T2>, IValueArray, Tuple<T1, T2>> processArgument, Func<IRuntimeFunctionContext, Tuple<T1, T2>, Variant> returnResult, ICurryingVisitor<Tuple<T1, T2>> nextVisitor) : base(processArgument, returnResult, nextVisitor)
        {
        }
    }

    /// <summary>
    /// Allows building a chain of column values followed by data values to be curried.
    /// This is collapsed into a single array in MatrixFunctionSingleArgumentBase and is not
    /// passed into the runtime.
    /// 
    /// We need to know the string column name values at call time with a LocalGlobal so they
    /// are visited in their literal form.
    /// </summary>
    public class CurryArraysWithColumns : CurryingVisitorResolvedInt<PersistentStack<ArrayOrColumn>>
    {
        /// <summary>
        /// Each array argument pushes a new entry with ColumnNumber 0. A null state is treated as
        /// an empty stack, so the first argument starts the stack. The visitor returns itself as
        /// the next visitor, so any number of arguments can follow.
        /// </summary>
        public override CurryState<PersistentStack<ArrayOrColumn>> Visit(IRuntimeFunctionContext context, PersistentStack<ArrayOrColumn> state, IValueArray value)
        {
            if (state == null)
            {
                state = PersistentStack<ArrayOrColumn>.Empty;
            }
            var newState = state.Push(new ArrayOrColumn {Array = value});
            return CurryState.Create(newState, this);
        }
        
        public override CurryState<PersistentStack<ArrayOrColumn>> Visit(IRuntimeFunctionContext context,
            PersistentStack<ArrayOrColumn> state, int value)
        {
            // A column number with no array before it has nothing to select from.
            if (state==null || state.IsEmpty)
            {
                return CurryState.InvalidValue(state);
            }

            // A number always refers to the array on top of the stack.
            var prevArray = state.Peek();
            IValueArray array = prevArray.Array;
            //Need to give the named index. (array() or array(1,) or array{"fishing",}
            if (value < 1 || value > array.NumCols)
            {
                // Column numbers are 1-based and must lie within the array. With 3 columns, 1 to 3
                // are accepted, while 0 or 4 land here.
                return CurryState.InvalidValue(state);
            }

            // A bare array entry is replaced by its column selection. If the top entry already
            // names a column, the new selection is pushed on top of it. For example, the arguments
            // A, 2, 3 leave the entries (A,2) and (A,3).
            if (prevArray.ColumnNumber == 0)
            {
                state = state.Pop();
            }

            var newState = state.Push(new ArrayOrColumn {Array = array, ColumnNumber = value});
            return CurryState.Create(newState, this);
        }

        public override CurryState<PersistentStack<ArrayOrColumn>> Visit(IRuntimeFunctionContext context,
            PersistentStack<ArrayOrColumn> state, string value)
        {
            if (state == null || state.IsEmpty)
            {
                return CurryState.InvalidValue(state);
            }

            var prevArray = state.Peek();
            IValueArray array = prevArray.Array;

            // The column is looked up by name in the array on top of the stack. A result below 1
            // is treated as no match.
            int index = array.FindColumn(value);
            if (index < 1)
            {
                return CurryState.InvalidValue(state);
            }

            // This uses the same replace-or-push rule as a numeric column, so several names in a
            // row add several columns of one array.
            if (prevArray.ColumnNumber == 0)
            {
                state = state.Pop();
            }

            var newState = state.Push(new ArrayOrColumn {Array = (array), ColumnNumber = (index)});
            return CurryState.Create(newState, this);
        }

        /// <summary>
        /// Header arrays are permitted as the first and only column of this array
        /// </summary>
        public override CurryState<PersistentStack<ArrayOrColumn>> VisitSpecial(IRuntimeFunctionContext context,
            PersistentStack<ArrayOrColumn> state, VariantTypeCode specialType)
        {

            if (state == null || state.IsEmpty)
            {
                return CurryState.InvalidValue(state);
            }
            // An empty special argument is accepted only after an entry that names a column. It
            // pushes that entry's array back as a bare entry (ColumnNumber 0), and a following
            // number or name then turns that entry into a column selection.
            if (specialType == VariantTypeCode.Empty || specialType == VariantTypeCode.Empty) //valid if single column entry
            {
                var top = state.Peek();
                // Directly after a bare array, an empty argument is invalid.
                if (!top.HasColumn)
                {
                    return CurryState.InvalidValue(state);
                }

                IValueArray array = top.Array;
                var newState = state.Push(new ArrayOrColumn { Array = array });
                return CurryState.Create(newState, this);
            }

            // Every other special type goes to the base class handler.
            return base.VisitSpecial(context, state, specialType);
        }

        public override CurryState<PersistentStack<ArrayOrColumn>> Visit(IRuntimeFunctionContext context, PersistentStack<ArrayOrColumn> state, CalcValueError value)
        {
            // Error arguments reach the base class as the invalid-value error, not as their own
            // error code.
            return base.Visit(context, state,CalcValueError.InvalidValue);
        }
    }

    /// <summary>
    /// Passes both boolean value and variant value back through the hierarchy. 
    /// </summary>
    public class CurryBool<TState> : CurryingVisitorResolvedBool<TState>
    {
        /// <summary>
        /// The visitor for the argument after this one, returned once a boolean has been accepted.
        /// </summary>
        private readonly ICurryingVisitor<TState> _nextVisitor;

        private readonly Func<IRuntimeFunctionContext, TState, bool, TState> _function;

        private readonly Func<IRuntimeFunctionContext, TState, Variant> _resultFunc;

        public CurryBool(Func<IRuntimeFunctionContext, TState, bool, TState> processArgument, Func<IRuntimeFunctionContext, TState, Variant> returnResult, ICurryingVisitor<TState> nextVisitor)
        {
            _nextVisitor = nextVisitor;
            _resultFunc = returnResult;
            _function = processArgument;
        }

        /// <summary>
        /// The boolean is folded into the state by the processing delegate, and control moves on to
        /// _nextVisitor.
        /// </summary>
        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, bool value)
        {
            return new CurryState<TState> {State = _function(context, state, value), NextVisitor = _nextVisitor};
        }

        /// <summary>
        /// Produces the result from the final state through the result delegate.
        /// </summary>
        public override Variant GetResult(IRuntimeFunctionContext context, TState state)
        {

            return _resultFunc(context, state);
        }
    }

    /// <summary>
    /// Allows boolean values
    /// </summary>
    public class CurryBoolSpecial<TState> : CurryBool<TState>
    {
        public CurryBoolSpecial(Func<IRuntimeFunctionContext, TState, bool, TState> processArgument, Func<IRuntimeFunctionContext, TState, Variant> returnResult, ICurryingVisitor<TState> nextVisitor)
            : base(processArgument, returnResult, nextVisitor)
        {
        }

        /// <summary>
        /// Its only override replaces any error argument with the invalid-value error before the
        /// base class handles it.
        /// </summary>
        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, CalcValueError value)
        {
            return base.Visit( context, state, CalcValueError.InvalidValue);
        }
    }

    /// <summary>
    /// Fixes the state to a three-item tuple; the behaviour is exactly that of CurryBool.
    /// </summary>
    public class CurryBool<T1, T2, T3> : CurryBool<Tuple<T1, T2, T3>>
    {
        /// <summary>
        /// Cannot be statically passed as a function to the constructor, because
        /// C# cannot resolve the lambda expression.
        /// </summary>
        public CurryBool(
            Func<IRuntimeFunctionContext, Tuple<T1, T2, T3>, bool, Tuple<T1, T2, T3>> processArgument,
            Func<IRuntimeFunctionContext, Tuple<T1, T2, T3>, Variant> returnResult, ICurryingVisitor<Tuple<T1, T2, T3>> nextVisitor)
            : base(processArgument, returnResult, nextVisitor)
        {
        }
    }

    /// <summary>
    /// Handles cases for referencing array columns by themselves
    /// </summary>
    public class CurryColumn: CurryColumnBase<Tuple<IValueArray,int>>
    {
        /// <summary>
        /// The state is the selected array together with its 1-based column number.
        /// </summary>
        private readonly Func<IRuntimeFunctionContext,Tuple<IValueArray,int>,Variant> _resultFunc;
        private readonly ICurryingVisitor<Tuple<IValueArray,int>> _nextVisitor;
    
        public CurryColumn(Func<IRuntimeFunctionContext,Tuple<IValueArray,int>,Variant> resultFunc, ICurryingVisitor<Tuple<IValueArray,int>> nextVisitor)
        {
            _resultFunc = resultFunc;
            _nextVisitor = nextVisitor;
        }

        public override Variant GetResult(IRuntimeFunctionContext context, Tuple<IValueArray, int> state)
        {
            return _resultFunc(context, state);
        }

        /// <summary>
        /// Column arguments resolve against the array already held in the state. The state must
        /// therefore be non-null by the time a column number or name arrives.
        /// </summary>
        public override IValueArray GetArray(IRuntimeFunctionContext context, Tuple<IValueArray, int> state)
        {
            return state.Item1;
        }

        public override CurryState<Tuple<IValueArray,int>> VisitColumn(IRuntimeFunctionContext context, Tuple<IValueArray,int> state,
            IValueArray array, int columnNumber)
        {
            // Replaces the state with the validated array and column, then continues with
            // _nextVisitor.
            return CurryState.Create(Tuple.Create(array, columnNumber), _nextVisitor);
        }
    }

    /// <summary>
    /// Example implementation of Column handling.
    /// </summary>
    public abstract class CurryColumnBase<TState> : CurryingVisitorResolvedInt<TState>
    {
        /// <summary>
        /// Subclasses supply the array that a column argument refers to.
        /// </summary>
        public abstract IValueArray GetArray(IRuntimeFunctionContext context,TState state);
        /// <summary>
        /// Called only after the column has been checked against the array, so implementations
        /// receive a valid 1-based column.
        /// </summary>
        public abstract CurryState<TState> VisitColumn(IRuntimeFunctionContext context, TState state, IValueArray array, int column);

        /// <summary>
        /// A numeric column is checked with ColumnInBounds. An out-of-range number yields the
        /// invalid-value state, and VisitColumn is not called.
        /// </summary>
        public override CurryState<TState> Visit(IRuntimeFunctionContext context,TState state, int columnNumber)
        {
            IValueArray array = GetArray(context,state);

            if (!array.ColumnInBounds(columnNumber))
            {
                return CurryState.InvalidValue(state);
            }
            return this.VisitColumn(context,state, array, columnNumber);
        }

        /// <summary>
        /// A name is resolved through FindColumn, and any result below 1 means the column was not
        /// found.
        /// </summary>
        public override CurryState<TState> Visit(IRuntimeFunctionContext context,TState state, string columnName)
        {
            IValueArray array = GetArray(context,state);

            int columnNumber = array.FindColumn(columnName);

            // This is the "lookup a column" case. Column does not exist, return error
            if (columnNumber < 1)
            {
                return CurryState.InvalidValue(state);
            }

            return VisitColumn(context, state, array, columnNumber);
        }

        

    }
}
