using System;
using System.Collections.Generic;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors
{
   /// <summary>
   /// <see cref="RuntimeValueVisitorResolvedValue{TContext, TReturn}"/> that checks if the value is an array, or empty initializer. 
   /// </summary>
   public class ResolveArrayOrEmptyVisitor : RuntimeValueVisitorResolvedValue<IRuntimeValueContext, KeyValuePair<bool, IValueArray>>
   {
      /// <summary>
      /// Key true with a null array marks an empty argument. It is kept apart from an error, which
      /// has key false.
      /// </summary>
      private static readonly KeyValuePair<bool, IValueArray> _nullArray = new KeyValuePair<bool, IValueArray>(true, null);
      private static readonly KeyValuePair<bool, IValueArray> _error = new KeyValuePair<bool, IValueArray>(false, null);
      public static IRuntimeValueVisitor<IRuntimeValueContext, KeyValuePair<bool, IValueArray>> Visitor = new ResolveArrayOrEmptyVisitor();

      public static IValueArray Resolve(IRuntimeValueContext context, Variant value, out bool wasEmpty)
      {
         var kvp = value.Accept(context, Visitor);
         // wasEmpty is set only for the blank or empty case. An error also returns null, but with
         // wasEmpty false.
         wasEmpty = kvp.Key && (kvp.Value == null);
         return kvp.Value;
      }

      /// <summary>
      /// Resolves a variant value into an array if possible.
      /// </summary>
      /// <param name="context">Rntime context to use for resolving <see cref="Variant"/> (primarily <see cref="IReferenceResolver"/> and <see cref="ICalcModel"/>)</param>
      /// <param name="value">The value to resolve into an array; accepts all <see cref="Variant"/> subtypes.  For all scalar types, returns null.</param>
      /// <returns>The resolved Value Array, or null if there is no array behind the value</returns>
      public static KeyValuePair<bool, IValueArray> Resolve(IRuntimeValueContext context, Variant value)
      {
         // Key false means an error. Key true with a null value means empty. Key true with a
         // non-null value means an array.
         return value.Accept(context, Visitor);
      }

      public override KeyValuePair<bool, IValueArray> VisitSpecial(IRuntimeValueContext context, VariantTypeCode specialType)
      {
         switch (specialType)
         {
            case VariantTypeCode.Empty:
               return _nullArray;
         }
         return base.VisitSpecial(context, specialType);
      }

      public override KeyValuePair<bool, IValueArray> Visit(IRuntimeValueContext context, CalcValueError value)
      {
         return _error;
      }

      public override KeyValuePair<bool, IValueArray> Visit(IRuntimeValueContext context, IValueArray value)
      {
         return KeyValuePair.Create(true, value);
      }
      public override KeyValuePair<bool, IValueArray> Visit(IRuntimeValueContext context, ICellDataArray value)
      {
         // Cell data arrays are unwrapped, so callers only ever receive the plain value array.
         return KeyValuePair.Create(true, value.ValueArray);
      }
   }
}
