using System.Collections.Generic;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors
{
   /// <summary>
   /// This is a <see cref="RuntimeValueVisitorWithStateResolvedInt{TContext, TState}"/> that will convert a <see cref="Variant"/> value (containing an array)
   /// to the <see cref="IValueArray"/> (or error if not found).  This visitor will generally be used in the processing of Array/Range arguments of
   /// array functions, where a column name may follow an array argument. 
   /// </summary>
   public class ResolveArraysWithColumnsVisitor : RuntimeValueVisitorWithStateResolvedInt<IRuntimeValueContext, ArrayOrColumn, ArrayOrColumn>
   {
      /// <summary>
      /// When false, a negative column number or a "-name" column is rejected and the state is
      /// reset.
      /// </summary>
      private readonly bool _allowNegativeColumns;
      /// <summary>
      /// When false, an array whose row count differs from the previous array's resets the state.
      /// The shared instances always pass false here.
      /// </summary>
      private readonly bool _allowRaggedRows;

      public static IRuntimeValueVisitorWithState<IRuntimeValueContext, ArrayOrColumn, ArrayOrColumn> Visitor = new ResolveArraysWithColumnsVisitor(false, false);
      public static IRuntimeValueVisitorWithState<IRuntimeValueContext, ArrayOrColumn, ArrayOrColumn> VisitorAllowNeg = new ResolveArraysWithColumnsVisitor(true, false);

      /// <summary>
      /// Resolve array or column arguments.  If error found while resolving, then the resolved values so far are discarded and null is returned instead.
      /// </summary>
      public static IList<ArrayOrColumn> Resolve(IRuntimeValueContext context, FunctionArguments<Variant> args,
         bool allowNeg)
      {
         // Each array argument is added with ColumnNumber 0. A column argument that follows it
         // replaces that entry with one that carries the column. Example: (A, 2, 3) gives [A col
         // 2, A col 3].
         var ret = new List<ArrayOrColumn>();
         var arrayOrColumn = new ArrayOrColumn();
         while (args.HasArgsRemaining)
         {
            // Saved before the visit because an empty argument sets ColumnNumber to int.MaxValue,
            // which has to be undone below.
            var prevColumn = arrayOrColumn.ColumnNumber;

            // resolve array/column, allow column with no array if previous array exists.
            arrayOrColumn = args.PopArg().Accept(context, arrayOrColumn,
               allowNeg ? VisitorAllowNeg : Visitor);

            // ignore error cases, just discard the error.  This is likely only called when none of the functions arguments can produce an error
            if (arrayOrColumn.IsInvalid) return null;

            // an empty argument keeps the previous column number
            if (arrayOrColumn.ColumnNumber == int.MaxValue)
            {
               arrayOrColumn.ColumnNumber = prevColumn; 
            }
            else if (arrayOrColumn.ColumnNumber == 0)
                  ret.Add(arrayOrColumn);
            else
            {
               // An array entry with no column yet is replaced by its first column entry. Once
               // columns follow, a bare array entry is not kept.
               if (ret.LastItem().ColumnNumber == 0)
                  ret.RemoveAt(ret.Count - 1);
               ret.Add(arrayOrColumn);
            }
         }
         return ret;
      }

      public static ArrayOrColumn Resolve(IRuntimeValueContext context, ArrayOrColumn array, Variant value)
      {
         return value.Accept(context, array, Visitor);
      }

      public static ArrayOrColumn ResolveAllowNeg(IRuntimeValueContext context, ArrayOrColumn array, Variant value)
      {
         return value.Accept(context, array, VisitorAllowNeg);
      }


      protected ResolveArraysWithColumnsVisitor(bool allowNegativeColumns, bool allowRaggedRows)
      {
         _allowNegativeColumns = allowNegativeColumns;
         _allowRaggedRows = allowRaggedRows;
      }

      public override ArrayOrColumn Visit(IRuntimeValueContext context, ArrayOrColumn state, IValueArray value)
      {
         // A mismatched row count clears the array, so a column that follows it resolves against
         // nothing and is dropped.
         if (!_allowRaggedRows && state.Array != null && state.Array.NumRows != value.NumRows)
         {
            state.Array = null;
            state.ColumnNumber = 0;
            return state; // this env reset will delimit columns correctly
         }
         state.Array = value;
         state.ColumnNumber = 0;
         return state;
      }

      public override ArrayOrColumn Visit(IRuntimeValueContext context, ArrayOrColumn state, CalcValueError value)
      {
         // An error argument clears the current array instead of failing the whole argument list.
         state.Array = null;
         state.ColumnNumber = 0;
         return state; // this env reset will delimit columns correctly
      }

      public override ArrayOrColumn VisitSpecial(IRuntimeValueContext context, ArrayOrColumn state, VariantTypeCode specialType)
      {
         switch (specialType)
         {
            case VariantTypeCode.Empty:
               // int.MaxValue is a marker that Resolve reads to restore the previous column
               // number.
               state.ColumnNumber = int.MaxValue;
               return state;
         }
         return base.VisitSpecial(context, state, specialType);
      }

      public override ArrayOrColumn Visit(IRuntimeValueContext context, ArrayOrColumn state, int value)
      {
         // A column with no array before it is ignored. ColumnNumber 0 keeps the state in its
         // array-only shape.
         if (state.Array == null)
         {
            // we're defining a previous array on this iteration
            state.ColumnNumber = 0;
            return state;
         }
         if (value < 0)
         {
            // Negative numbers count columns from the end. Their size is checked against NumCols,
            // so -NumCols is the lowest value allowed.
            if (!_allowNegativeColumns || (-value) > state.Array.NumCols)
            {
               state.Array = null;
               state.ColumnNumber = 0;
               return state;
            }
         }
         else if (value == 0 || (value > state.Array.NumCols))
         {
            state.Array = null;
            state.ColumnNumber = 0;
            return state;
         }
         state.ColumnNumber = value;
         return state;
      }

      public override ArrayOrColumn Visit(IRuntimeValueContext context, ArrayOrColumn state, string value)
      {
         if (state.Array == null)
         {
            // we're defining a previous array on this iteration
            state.ColumnNumber = 0;
            return state;
         }
         if (_allowNegativeColumns && value.StartsWith("-"))
         {
            // A leading "-" negates the column found by name. An unknown name gives 0, which is
            // caught below.
            state.ColumnNumber = -state.Array.FindColumn(value.Substring(1));
         }
         else
         {
            state.ColumnNumber = state.Array.FindColumn(value);
         }
         // FindColumn returning 0 means no match. Clearing the array makes later columns need a
         // new array.
         if (state.ColumnNumber == 0)
         {
            state.Array = null;
         }
         return state;
      }
   }
}
