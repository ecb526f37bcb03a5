/*
 * Folds one value into a state and returns the next state, which the caller passes on.
 */
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors
{
    public interface IAccumulatorWithState<in TContext, TState, in TValue>
    {
        TState Accumulate( TContext context, TState state, TValue value );
    }
}
