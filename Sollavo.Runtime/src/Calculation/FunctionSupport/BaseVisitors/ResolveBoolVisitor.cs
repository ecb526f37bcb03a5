using System.Diagnostics;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors
{
   /// <summary>
   /// Turns a value into a flag. Null means the value could not be used as a flag.
   /// </summary>
   public class ResolveBoolVisitor : RuntimeValueVisitorResolvedBool<IRuntimeValueContext, bool?>
   {
      private readonly bool _returnNullOnEmpty;

      /// <summary>
      /// Instantiate a resolve boolean visitor.
      /// </summary>
      /// <param name="returnNullOnEmpty">
      /// True indicates that we should treat an empty value as an invalid value and return a null bool?
      /// 
      /// False indicates that an Empty should be regarded as an explicit false.
      /// </param>
      public ResolveBoolVisitor(bool returnNullOnEmpty)
      {
         _returnNullOnEmpty = returnNullOnEmpty;
      }

      public override bool? Visit(IRuntimeValueContext context, CalcValueError value)
      {
         return null;
      }

      public override bool? Visit(IRuntimeValueContext context, string value)
      {
         // Non-numeric text is treated as an invalid-value error, which gives null. Numeric text
         // is handled like the parsed number.
         if (!double.TryParse(value, out var d))
            return Visit(context, CalcValueError.InvalidValue);
         return Visit(context, d);
      }

      public override bool? Visit(IRuntimeValueContext context, bool value)
      {
         return value;
      }

      public override bool? VisitSpecial(IRuntimeValueContext context, VariantTypeCode specialType)
      {
         switch (specialType)
         {
            case VariantTypeCode.Empty:
               if (_returnNullOnEmpty)
                  return null;
               return false;

            default:
               // Only blank and empty are expected here. Any other special type asserts in debug
               // builds and returns null.
               Debug.Assert(false);
               return null;
         }
      }
   }
}
