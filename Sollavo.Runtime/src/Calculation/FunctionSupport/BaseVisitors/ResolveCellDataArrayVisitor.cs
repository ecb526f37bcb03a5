/*
 * Resolves a Variant to an ICellDataArray, keeping the cell data wrapper instead of unwrapping it
 * as ResolveArrayVisitor does; errors yield null.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors
{
   /// <summary>
   /// <see cref="RuntimeValueVisitorResolvedValue{TContext, TReturn}"/> that resolves the value into an <see cref="ICellDataArray"/>, or null if there is none. 
   /// </summary>
   public class ResolveCellDataArrayVisitor : RuntimeValueVisitorResolvedValue<IRuntimeValueContext, ICellDataArray>
   {
      public static IRuntimeValueVisitor<IRuntimeValueContext, ICellDataArray> Visitor = new ResolveCellDataArrayVisitor();

      public static ICellDataArray Resolve(IRuntimeValueContext context, Variant value)
      {
         return value.Accept(context, Visitor);
      }

      public override ICellDataArray Visit(IRuntimeValueContext context, CalcValueError value)
      {
         return null;
      }

      public override ICellDataArray Visit(IRuntimeValueContext context, IValueArray value)
      {
         // An array reached through the IValueArray overload is returned only if it also
         // implements ICellDataArray; otherwise the `as` cast gives null.
         return value as ICellDataArray;
      }
      public override ICellDataArray Visit(IRuntimeValueContext context, ICellDataArray value)
      {
         // Already the wanted type, so it is passed through unchanged.
         return value;
      }
   }
}
