/*
 * Evaluates a vertical lookup by currying its arguments, one visitor at a time, into a shared
 * tuple of comparison visitor, range and column index. The first argument's Visit overload wraps
 * the lookup value in a comparison visitor. Arg2Visitor then stores the range, Arg3Visitor stores
 * the column index, and Arg4Visitor reads a bool that chooses RangeLookupReturn or
 * ExactLookupReturn as the final step. Both methods scan the range's first column through the
 * sheet's cells, skipping missing ones, and run the comparison visitor on each cell value. They
 * return the chosen column's cell on the selected row, Empty when that cell is absent, or a
 * not-available or invalid-reference error.
 */
using System;
using Sollavo.Core.Values;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.Calculation.Functions
{
  [FunctionMetadata(102)]
  public class RuntimeFunctionVlookup : CurryingVisitorResolvedValue<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int>>    
                                      , IRuntimeFunction
  {    
    /// <summary>
    /// Range slot in the tuple built from the first argument; Arg2Visitor overwrites it, so its
    /// null Sheet must never reach the lookup methods.
    /// </summary>
    public static readonly RangeState _dummyRangeState = new RangeState { Range = MatrixRange.InvalidRange, Sheet = null };   

    /// <summary>
    /// Range lookup: takes the last scanned row whose comparison is zero or positive, stopping at
    /// the first negative result or the first exact match.
    /// </summary>
    private static Variant RangeLookupReturn(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int> state)
    {
      // visitor to call on cells
      IRuntimeValueVisitor<IRuntimeFunctionContext, int> visitor = state.Item1;

      RangeState range_state = state.Item2;
      int column_index = state.Item3;
      // The column index must lie in 1..NumCols; for example, 0 or 4 on a 3-column range gives an
      // invalid-reference error before any cell is read.
      if (column_index < 1)
      {
        return RuntimeValueProxy.RuntimeErrorInvalidReference;
      }

      if (column_index > range_state.Range.NumCols)
      {
        return RuntimeValueProxy.RuntimeErrorInvalidReference;
      }

      int num = 0;

      // Missing cells are ignored; num is the 1-based row in the range of the last cell passed,
      // taken from that cell's own position, so missing cells above it do not shift the result.
      foreach (IItemWithMatrixPos<ICell> cur in state.Item2.Sheet.SpreadsheetCells.ItemsInRangeWithPosition(range_state.Range.ColumnAt(1), MissingItemHandling.Ignore))
      {
        Variant cv = cur.Item == null ? RuntimeValueProxy.Empty : cur.Item.Value;
        int compare_result = cv.Accept(context, visitor);

        // A negative result ends the scan without taking this row; with comparisons +1, +1, -1 on
        // rows 1 to 3, num ends at 2.
        if (compare_result < 0)
        {
          break;
        }
        
        // Set before the equality check so an exact match selects its own row.
        num = cur.Position.Row - range_state.Range.Cell1.Row + 1;

        if (compare_result == 0)
        {
          break;
        }
      }

      // num still 0 means the first yielded row already compared negative, or the column
      // yielded no cells.
      if (num == 0)
      {
        // Returned both for a first row that compares negative and for a key column with no cells
        // at all.
        return RuntimeValueProxy.RuntimeErrorNotAvailable;
      }
      else
      {
        // num is a 1-based row in the range; with num = 3 and column_index = 2 the cell is Cell1
        // offset by 2 rows and 1 column.
        MatrixPos pos = range_state.Range.Cell1.Offset(num-1,column_index-1);
        ICell cell = range_state.Sheet.SpreadsheetCells.GetItem(pos);
        // An absent cell in the result column yields Empty rather than an error.
        return cell == null ? RuntimeValueProxy.Empty : cell.Value;
      }
    }

    /// <summary>
    /// Exact lookup: returns from the first first-column cell whose comparison is exactly 0, so it
    /// relies on no row order; cells after a match are never visited.
    /// </summary>
    private static Variant ExactLookupReturn(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int> state)
    {
      // visitor to call on cells
      IRuntimeValueVisitor<IRuntimeFunctionContext, int> visitor = state.Item1;

      RangeState range_state = state.Item2;
      int column_index = state.Item3;
      // Same 1..NumCols check as the range lookup, done before scanning.
      if (column_index < 1)
      {
        return RuntimeValueProxy.RuntimeErrorInvalidReference;
      }

      if (column_index > range_state.Range.NumCols)
      {
        return RuntimeValueProxy.RuntimeErrorInvalidReference;
      }

      foreach (IItemWithMatrixPos<ICell> cur in state.Item2.Sheet.SpreadsheetCells.ItemsInRangeWithPosition(range_state.Range.ColumnAt(1), MissingItemHandling.Ignore))
      {
        Variant cv = cur.Item == null ? RuntimeValueProxy.Empty : cur.Item.Value;
        int compare_result = cv.Accept(context, visitor);
        
        if (compare_result == 0)
        {
          // The result is on the matched cell's own row, whatever missing cells lie above it.
          MatrixPos pos = cur.Position.Offset(0,column_index-1);
          ICell cell = range_state.Sheet.SpreadsheetCells.GetItem(pos);
          return cell == null ? RuntimeValueProxy.Empty : cell.Value;
        }
      }

      // Reached when no scanned cell compared equal, including when the column yields no cells.
      return RuntimeValueProxy.RuntimeErrorNotAvailable;
    }

    /// <summary>
    /// Special-typed first arguments: Boolean and Error build a string-state comparison visitor
    /// with an empty string, while every other special type carries its type code as the state.
    /// </summary>
    public override CurryState<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int>> VisitSpecial(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int> state, VariantTypeCode specialType)
    {
      switch (specialType)
      {
        case VariantTypeCode.Boolean:
        case VariantTypeCode.Error:
          return CurryState.Create(Tuple.Create((IRuntimeValueVisitor<IRuntimeFunctionContext, int>)new VisitorWithState<string, int>(MatchAndLookupValueComparison.Visitor, ""), _dummyRangeState, 0), Arg2Visitor);

        default:
          return CurryState.Create(Tuple.Create((IRuntimeValueVisitor<IRuntimeFunctionContext, int>)new VisitorWithState<VariantTypeCode, int>(MatchAndLookupValueComparison.Visitor, specialType), _dummyRangeState, 0), Arg2Visitor);
      }
    }

    /// <summary>
    /// Each typed overload for the first argument does the same: it ignores the incoming state,
    /// wraps the value with the shared comparison visitor, fills the range and column slots with
    /// _dummyRangeState and 0, and hands on to Arg2Visitor.
    /// </summary>
    public override CurryState<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int>> Visit(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int> state, bool value)
    {
      return CurryState.Create(Tuple.Create((IRuntimeValueVisitor<IRuntimeFunctionContext, int>)new VisitorWithState<bool, int>(MatchAndLookupValueComparison.Visitor, value), _dummyRangeState, 0), Arg2Visitor);
    }
    public override CurryState<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int>> Visit(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int> state, double value)
    {
      return CurryState.Create(Tuple.Create((IRuntimeValueVisitor<IRuntimeFunctionContext, int>)new VisitorWithState<double, int>(MatchAndLookupValueComparison.Visitor, value), _dummyRangeState, 0), Arg2Visitor);
    }
    public override CurryState<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int>> Visit(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int> state, int value)
    {
      return CurryState.Create(Tuple.Create((IRuntimeValueVisitor<IRuntimeFunctionContext, int>)new VisitorWithState<int, int>(MatchAndLookupValueComparison.Visitor, value), _dummyRangeState, 0), Arg2Visitor);
    }
    public override CurryState<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int>> Visit(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int> state, string value)
    {
      return CurryState.Create(Tuple.Create((IRuntimeValueVisitor<IRuntimeFunctionContext, int>)new VisitorWithState<string, int>(MatchAndLookupValueComparison.Visitor, value), _dummyRangeState, 0), Arg2Visitor);
    }
    public override CurryState<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int>> Visit(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int> state, decimal value)
    {
      return CurryState.Create(Tuple.Create((IRuntimeValueVisitor<IRuntimeFunctionContext, int>)new VisitorWithState<decimal, int>(MatchAndLookupValueComparison.Visitor, value), _dummyRangeState, 0), Arg2Visitor);
    }
    public override CurryState<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int>> Visit(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int> state, DateTime value)
    {
      return CurryState.Create(Tuple.Create((IRuntimeValueVisitor<IRuntimeFunctionContext, int>)new VisitorWithState<DateTime, int>(MatchAndLookupValueComparison.Visitor, value), _dummyRangeState, 0), Arg2Visitor);
    }
    public override CurryState<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int>> Visit(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int> state, Guid value)
    {
      return CurryState.Create(Tuple.Create((IRuntimeValueVisitor<IRuntimeFunctionContext, int>)new VisitorWithState<Guid, int>(MatchAndLookupValueComparison.Visitor, value), _dummyRangeState, 0), Arg2Visitor);
    }

    /// <summary>
    /// Third argument: an int assigned to tuple item 3, or an invalid-value result; then
    /// Arg4Visitor. Static initializers run in textual order, so this field must stay above
    /// Arg2Visitor, which reads it, or Arg2Visitor would capture null.
    /// </summary>
    public static ICurryingVisitor<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int>> Arg3Visitor = 
           new CurryInt<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int>(CurryArgument.Assign3Of3, CurryResult.InvalidValue, new Arg4Visitor());

    /// <summary>
    /// Fourth argument: a bool that fixes which lookup method computes the final value.
    /// </summary>
    public class Arg4Visitor : CurryingVisitorResolvedBool<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int>>
    {
      public override CurryState<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int>> Visit(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int> state, bool rangeLookup)
      {
        CurryState<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int>> result;

        // The tuple passes on unchanged; only the next visitor depends on the bool.
        result.State = state;

        // True selects the range lookup and false selects the exact match; for example, with
        // comparisons +1, 0 the range lookup stops on row 2.
        if (rangeLookup)
        {
          result.NextVisitor = CurryVisitor.CalculatedReturn<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int>>(RangeLookupReturn);
        }
        else
        {
          result.NextVisitor = CurryVisitor.CalculatedReturn<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int>>(ExactLookupReturn);
        }
        
        return result;
      }

      /// <summary>
      /// When a result is taken at this stage without a bool, the range lookup is used.
      /// </summary>
      public override Variant GetResult(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int> state)
      {
        return RangeLookupReturn(context, state);
      }
    }

    /// <summary>
    /// Second argument: the range is assigned to tuple item 2, or an invalid-value result is
    /// produced; the chain then continues to Arg3Visitor.
    /// </summary>
    public static ICurryingVisitor<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int>> Arg2Visitor =
      new CurryRangeState<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, int>(CurryArgument.Assign2Of3, CurryResult.InvalidValue, Arg3Visitor);
  }
}
