/*
 * Visitor contracts for runtime values. Both extend the core variant visitors with overloads for
 * the runtime kinds: calculation errors, references, lambdas, value arrays, cell data arrays and
 * array references. The WithState form passes a state argument; TContext and TState are
 * contravariant inputs and TResult is a covariant output.
 */
using Sollavo.Core.Values;

using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Calculation.Values.Tables;
using Sollavo.Runtime.Calculation.Reference;

namespace Sollavo.Runtime.Calculation.Values
{
    public interface IRuntimeValueVisitorWithState<in TContext, in TState, out TResult> : IVariantVisitorWithState<TContext, TState, TResult>
    {
        TResult Visit( TContext context, TState state, CalcValueError value );
        TResult Visit( TContext context, TState state, IReference value );
        TResult Visit( TContext context, TState state, RuntimeLambda value );
        TResult Visit( TContext context, TState state, IValueArray value );
        /// <summary>
        /// ICellDataArray derives from IValueArrayBase rather than IValueArray, so it has its own
        /// overload.
        /// </summary>
        TResult Visit( TContext context, TState state, ICellDataArray value );
        TResult Visit( TContext context, TState state, IValueArrayRef value );
    }

    public interface IRuntimeValueVisitor<in TContext, out TResult> : IVariantVisitor<TContext, TResult>
    {
        TResult Visit( TContext context, CalcValueError value );
        TResult Visit( TContext context, IReference value );
        TResult Visit( TContext context, RuntimeLambda value );
        TResult Visit( TContext context, IValueArray value );
        TResult Visit( TContext context, ICellDataArray value );
        TResult Visit( TContext context, IValueArrayRef value );
    }
}
