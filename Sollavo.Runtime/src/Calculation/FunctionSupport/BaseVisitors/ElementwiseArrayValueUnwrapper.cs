using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors
{
   /// <summary>
   /// Returns the element of an array for this array within the context of an elementwise array calculation; returns Empty if the array can be broadcast.
   /// 
   /// This is used when you have already started an ElementwiseArray using a function that has more arguments remaining, and now encounter an array
   /// as one of the remaining arguments.As described in the remarks of ElementwiseArray_CountingStartedOutVisitor, you are supposed to check that
   /// the array is scalar or has identical size to the ElementwiseArray being built.  If you get past this validation, then the the value returned by
   /// this visitor will either be an array element or Empty, and then Empty will result in an Empty element of the next ElementwiseArray that gets built.
   ///
   /// @see {@link ElementwiseArrayAdapterWithState#ComputeValue(MatrixPos, ElementwiseCurryContext, Variant)}
   /// </summary>
   public class ElementwiseArrayValueUnwrapper : ReturnStateVisitor<IRuntimeFunctionContext, Variant>
   {
      /// <summary>
      /// Stateless, so a single shared instance serves every call.
      /// </summary>
      public static ElementwiseArrayValueUnwrapper Singleton = new ElementwiseArrayValueUnwrapper();

      public override Variant Visit(IRuntimeFunctionContext context, Variant state, IValueArray value)
      {
         var dataPos = context.ElementwiseArrayPosition;
         var r = value.Range;
         // A position outside this array's range means it is smaller than the array being built.
         // Returning Empty there lets it broadcast instead of failing.
         if (r.Contains(dataPos))
            return value.GetItem(dataPos);
         return RuntimeValueProxy.Empty; // will broadcast
      }

      /// <summary>
      /// Uses the same range check as the plain array case, but reads the element from the wrapped
      /// value array.
      /// </summary>
      public override Variant Visit(IRuntimeFunctionContext context, Variant state, ICellDataArray value)
      {
         var dataPos = context.ElementwiseArrayPosition;
         var r = value.Range;
         if (r.Contains(dataPos))
            return value.ValueArray.GetItem(dataPos);
         return RuntimeValueProxy.Empty; // will broadcast
      }
   }
}
