using System;
using System.Collections.Generic;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Values
{
    /// <summary>
    /// A binary operation on two runtime values by double dispatch: the first operand is visited
    /// with the second as state, and the second operand is then visited with the first operand's
    /// payload as state, so every pairing of value kinds reaches its own Visit overload.
    /// </summary>
    public interface IRuntimeValueDoubleDispatch<TResult> :
        IRuntimeValueVisitorWithState<IRuntimeFunctionContext, Variant, TResult>,
        IRuntimeValueVisitorWithState<IRuntimeFunctionContext, VariantTypeCode, TResult>,
        IRuntimeValueVisitorWithState<IRuntimeFunctionContext, double, TResult>,
        IRuntimeValueVisitorWithState<IRuntimeFunctionContext, int, TResult>,
        IRuntimeValueVisitorWithState<IRuntimeFunctionContext, string, TResult>,
        IRuntimeValueVisitorWithState<IRuntimeFunctionContext, bool, TResult>,
        IRuntimeValueVisitorWithState<IRuntimeFunctionContext, Guid, TResult>,
        IRuntimeValueVisitorWithState<IRuntimeFunctionContext, DateTime, TResult>,
        IRuntimeValueVisitorWithState<IRuntimeFunctionContext, EnhancedValue, TResult>,
        IRuntimeValueVisitorWithState<IRuntimeFunctionContext, AppDefinedValue, TResult>,
        IRuntimeValueVisitorWithState<IRuntimeFunctionContext, IEnumerable<Variant>, TResult>,
        IRuntimeValueVisitorWithState<IRuntimeFunctionContext, byte[], TResult>,
        IRuntimeValueVisitorWithState<IRuntimeFunctionContext, decimal, TResult>,
        IRuntimeValueVisitorWithState<IRuntimeFunctionContext, CalcValueError, TResult>,
        IRuntimeValueVisitorWithState<IRuntimeFunctionContext, IReference, TResult>,
        IRuntimeValueVisitorWithState<IRuntimeFunctionContext, RuntimeLambda, TResult>,
        IRuntimeValueVisitorWithState<IRuntimeFunctionContext, IValueArray, TResult>,
        IRuntimeValueVisitorWithState<IRuntimeFunctionContext, ICellDataArray, TResult>,
        IRuntimeValueVisitorWithState<IRuntimeFunctionContext, IValueArrayRef, TResult>
    {
    }
}

namespace Sollavo.Runtime.Calculation.Values
{
    public static class RuntimeValueDoubleDispatchExtensions
    {
        /// <summary>
        /// One step of a double dispatch: the value is visited with state, either the other operand
        /// (the first step) or the first operand's payload (the second). A dispatcher is a visitor
        /// for several state types, so the state type is named here.
        /// </summary>
        public static TResult Accept<TState, TResult>(this Variant value, IRuntimeFunctionContext context, TState state,
            IRuntimeValueDoubleDispatch<TResult> dispatch)
        {
            return value.Accept(context, state, (IVariantVisitorWithState<IRuntimeFunctionContext, TState, TResult>)dispatch);
        }
    }
}
