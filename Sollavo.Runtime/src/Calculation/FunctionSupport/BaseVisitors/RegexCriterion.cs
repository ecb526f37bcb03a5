/*
 * Tests a cell value against a regular expression held as visitor state. Strings are matched
 * directly. Errors, integers, booleans and doubles are first turned into text and sent through the
 * string overload. An Empty value is matched as the empty string, so a pattern that accepts ""
 * also matches empty cells.
 */
using System.Text.RegularExpressions;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Unparser;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors
{
   public class RegexCriterion : RuntimeValueVisitorWithStateResolvedValue<IRuntimeFunctionContext, Regex, bool>
   {
      public static RegexCriterion Visitor = new RegexCriterion();

      public override bool Visit(IRuntimeFunctionContext context, Regex regex, string value)
      {
         return regex.IsMatch(value);
      }
      public override bool Visit(IRuntimeFunctionContext context, Regex state, CalcValueError value)
      {
         // The error text is upper-cased with the invariant culture before matching, so patterns
         // must target the upper-case form.
         string s = ValueUnparser.CalcValueErrorToString(value).ToUpperInvariant();
         return Visit(context, state, s);
      }
      public override bool Visit(IRuntimeFunctionContext context, Regex state, int value)
      {
         string s = value.ToString();
         return Visit(context, state, s);
      }
      public override bool Visit(IRuntimeFunctionContext context, Regex state, bool value)
      {
         // bool.ToString yields "True" or "False", capitalized, so a lowercase pattern without
         // case-insensitive options will not match.
         string s = value.ToString();
         return Visit(context, state, s);
      }
      public override bool Visit(IRuntimeFunctionContext context, Regex state, double value)
      {
         // double.ToString uses the current culture, so the decimal separator seen by the pattern
         // depends on that culture.
         string s = value.ToString();
         return Visit(context, state, s);
      }
      public override bool VisitSpecial(IRuntimeFunctionContext context, Regex regex, VariantTypeCode specialType)
      {
         switch (specialType)
         {
            case VariantTypeCode.Empty:
               var s = string.Empty;
               return regex.IsMatch(s);
            default:
               // Special types other than Empty keep the base class behaviour.
               return base.VisitSpecial(context, regex, specialType);
         }
      }
   }
}
