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
