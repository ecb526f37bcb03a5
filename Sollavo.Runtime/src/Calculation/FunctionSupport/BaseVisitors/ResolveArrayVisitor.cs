/*
 * Resolves a Variant to the IValueArray behind it. A plain array is returned as is, and a cell
 * data array is unwrapped to its ValueArray. An error yields null.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors
{
   /// <summary>
   /// <see cref="RuntimeValueVisitorResolvedValue{TContext, TReturn}"/> that also unwraps <see cref="ICellDataArray"/>.
   /// </summary>
   public class ResolveArrayVisitor : RuntimeValueVisitorResolvedValue<IRuntimeValueContext, IValueArray>
   {
      /// <summary>
      /// A single shared instance serves every Resolve call, since the visitor keeps no fields.
      /// </summary>
      public static IRuntimeValueVisitor<IRuntimeValueContext, IValueArray> Visitor = new ResolveArrayVisitor();

      public static IValueArray Resolve(IRuntimeValueContext context, Variant value)
      {
         return value.Accept(context, Visitor);
      }

      public override IValueArray Visit(IRuntimeValueContext context, CalcValueError value)
      {
         // Null tells the caller there is no array, rather than carrying the error itself.
         return null;
      }

      public override IValueArray Visit(IRuntimeValueContext context, IValueArray value)
      {
         return value;
      }

      public override IValueArray Visit(IRuntimeValueContext context, ICellDataArray value)
      {
         return value.ValueArray;
      }
   }
}
