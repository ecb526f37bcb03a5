/*
 * Turns a column argument, given as a number or a name, into a column number for a given array,
 * where 0 means it could not be resolved. The three shared instances differ only in options: one
 * also accepts negative numbers, and one also accepts 0, returning int.MaxValue for it. The static
 * Resolve methods return 0 for a null array before visiting, so the Visit overloads can read
 * NumCols and FindColumn without a null check.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors
{
   /// <summary>
   /// This is a <see cref="RuntimeValueVisitorWithStateResolvedInt{TContext, TState}"/> that will convert a <see cref="Variant"/> value (containing a column reference
   /// as integer or string) into a 1-based integer value for the column, resolving against a <see cref="IValueArray"/> (or error if not found).
   /// </summary>
   public class ResolveColumnVisitor : RuntimeValueVisitorWithStateResolvedInt<IRuntimeValueContext, IValueArray, int>
   {
      private readonly bool _allowNegativeColumns;
      /// <summary>
      /// When set, a numeric 0 is returned as int.MaxValue rather than treated as unresolved.
      /// </summary>
      private readonly bool _allowZeroForAllColumns;

      public static IRuntimeValueVisitorWithState<IRuntimeValueContext, IValueArray, int> Visitor = new ResolveColumnVisitor(false, false);
      public static IRuntimeValueVisitorWithState<IRuntimeValueContext, IValueArray, int> VisitorAllowNeg = new ResolveColumnVisitor(true, false);
      public static IRuntimeValueVisitorWithState<IRuntimeValueContext, IValueArray, int> VisitorAllowAllColumns = new ResolveColumnVisitor(false, true);

      public static int Resolve(IRuntimeValueContext context, IValueArray array, Variant value)
      {
         if (array == null)
            return 0;
         return value.Accept(context, array, Visitor);
      }
      public static int ResolveAllowNeg(IRuntimeValueContext context, IValueArray array, Variant value)
      {
         if (array == null)
            return 0;
         return value.Accept(context, array, VisitorAllowNeg);
      }
      public static int ResolveAllowAllColumns(IRuntimeValueContext context, IValueArray array, Variant value)
      {
         if (array == null)
            return 0;
         return value.Accept(context, array, VisitorAllowAllColumns);
      }

      protected ResolveColumnVisitor(bool allowNegativeColumns, bool allowZeroForAllColumns)
      {
         _allowNegativeColumns = allowNegativeColumns;
         _allowZeroForAllColumns = allowZeroForAllColumns;
      }

      public override int Visit(IRuntimeValueContext context, IValueArray state, CalcValueError value)
      {
         return 0;
      }

      public override int Visit(IRuntimeValueContext context, IValueArray array, int value)
      {
         if (value < 0)
         {
            // A negative value must fit within the column count. For a 3-column array, -3 is
            // returned as -3, and -4 gives 0.
            if (!_allowNegativeColumns || (-value) > array.NumCols)
            {
               return 0;
            }
            return value;
         }
         if (_allowZeroForAllColumns && value == 0)
            return int.MaxValue;
         // For a 3-column array, 3 gives 3 and 4 gives 0. Without the all-columns option, a 0
         // passes this test and returns 0, which is the same value as a failure.
         if (value <= array.NumCols)
         {
            return value;
         }
         return 0;
      }

      public override int Visit(IRuntimeValueContext context, IValueArray array, string value)
      {
         int colNum = 0;
         // Numeric strings take the integer path with the same range checks. Because "-2" parses
         // as an int, the leading-dash name branch below only sees non-numeric text.
         if (int.TryParse(value, out colNum))
         {
            return Visit(context, array, colNum);
         }
         if (_allowNegativeColumns && value.StartsWith("-"))
         {
            // The name after the dash is looked up and the result negated; a 0 from FindColumn
            // stays 0.
            return -array.FindColumn(value.Substring(1));
         }
         // The lookup result is returned as is, with no further range check here.
         return array.FindColumn(value);
      }
   }
}
