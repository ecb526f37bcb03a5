/*
 * Runs an elementwise array calculation through a caller-supplied delegate, handing it one fixed
 * state object alongside each element's position, context and value, so callers need no subclass
 * per operation.
 */
using System;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors
{
   public class ElementwiseArrayAdapterWithState<TState> : ElementwiseArrayAdapterBase
   {
      protected readonly TState _state;

      private readonly Func<MatrixPos, IRuntimeFunctionContext, TState, Variant, Variant> _operation;

      public ElementwiseArrayAdapterWithState(IValueArray array, IRuntimeFunctionContext baseContext, TState state, Func<MatrixPos, IRuntimeFunctionContext, TState, Variant, Variant> operation)
         : base(array, baseContext)
      {
         _state = state;
         _operation = operation;
      }

      protected override Variant ComputeValue(MatrixPos pos, ElementwiseCurryContext elementwiseContext, Variant arrayValue)
      {
         // The elementwise context is passed as the delegate's function context, and the same
         // stored state goes to every element; whatever the delegate returns becomes that
         // element's value.
         return _operation(pos, elementwiseContext, _state, arrayValue);
      }
   }
}
