/*
 * Implements a spreadsheet lookup function as a chain of curried argument visitors. The first
 * argument, of any supported type, is turned by a Visit or VisitSpecial overload into a comparison
 * visitor and stored in slot 1 of a three-slot tuple, with placeholder range states in slots 2 and
 * 3. Control then passes to Arg2Visitor, which fills slot 2 with the search range, and on to
 * Arg3Visitor, which fills slot 3 with the result range. With two arguments, TwoArgResult derives
 * both vectors from the one range; with three, ThreeArgResult scans the search range and reads the
 * matching position from the result range.
 */
using System;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using Tuple = System.Tuple;
using Variant = Sollavo.Core.Values.Variant;

namespace Sollavo.Runtime.Calculation.Functions
{
	[FunctionMetadata(28)]
	public class RuntimeFunctionLookup : CurryingVisitorResolvedValue<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, RangeState>>, IRuntimeFunction
  {
		/// <summary>
		/// Splits a single range into a search vector and a result vector, then delegates to
		/// ThreeArgResult. A range wider than tall searches its first row and returns from its last
		/// row; otherwise it uses its first and last columns. For example, a 2 by 5 range searches
		/// row 1 and returns from row 2, while a square 3 by 3 range counts as not wider and uses
		/// columns 1 and 3.
		/// </summary>
		private static Variant TwoArgResult(IRuntimeFunctionContext context,
																			 Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState,
																			  RangeState> state)
    {
      var range = state.Item2.Range;
      if (range.NumCols > range.NumRows)
			{
				return ThreeArgResult(context,
				  Tuple.Create(state.Item1,
					new RangeState { Sheet = state.Item2.Sheet, Range = range.RowAt(1) },
					new RangeState { Sheet = state.Item2.Sheet, Range = range.RowAt(range.NumRows) }));
      }
			return ThreeArgResult(context,
				  Tuple.Create(state.Item1,
					new RangeState { Sheet = state.Item2.Sheet, Range = range.ColumnAt(1) },
					new RangeState { Sheet = state.Item2.Sheet, Range = range.ColumnAt(range.NumCols) }));
		}
    private static Variant ThreeArgResult(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, RangeState> state)
    {
      // Same as VLOOKUP / HLOOKUP except for no out of bounds calculations
      var found = 0;
      Variant foundValue = RuntimeValueProxy.RuntimeErrorNotAvailable;

      // Missing cells are requested too, and the next line reads a null item as Empty, so blank
      // cells are compared and counted; this keeps found in step with each cell's position, which
      // the result read below relies on.
      foreach (var itemWithPos in state.Item2.Sheet.SpreadsheetCells.ItemsInRangeWithPosition(state.Item2.Range, MissingItemHandling.CreateIfItemIsMissing))
      {
        var value = itemWithPos.Item == null ? RuntimeValueProxy.Empty : itemWithPos.Item.Value.Variant;
        var compare = value.Accept(context, state.Item1);

        // A negative comparison ends the scan before the cell is counted, so found and foundValue
        // still describe the last accepted cell; if the very first cell is negative, found stays 0
        // and the result is not-available.
        if (compare < 0)
        {
          break;
        }

        // A positive comparison accepts the cell and lets the scan continue to the next one.
        foundValue = value;
        found ++;

        // A zero comparison accepts the cell and ends the scan. For example, results of +, +, 0
        // give found = 3; results of +, - give found = 1.
        if (compare == 0)
        {
          break;
        }
      }
      if (found == 0)
      {
        return RuntimeValueProxy.RuntimeErrorNotAvailable;
      }

      // When the result range is the search range on the same sheet, the last accepted value is
      // already the answer, so no second cell read is needed.
      if (state.Item3.Range == state.Item2.Range && state.Item3.Sheet == state.Item2.Sheet)
      {
        return foundValue;
      }

      // found counts the accepted cells, so found - 1 is the position of the last one; for
      // example, found = 3 reads CellAt(2) of the result range.
      var item = state.Item3.Range.CellAt(found - 1);
      var foundCell = state.Item3.Sheet.SpreadsheetCells.GetItem(item);
      // A result cell with no stored item yields Empty rather than null.
      return foundCell == null ? RuntimeValueProxy.Empty : foundCell.Value;
    }

    /// <summary>
    /// Shared placeholder for slots 2 and 3 until Arg2Visitor and Arg3Visitor assign the real
    /// ranges.
    /// </summary>
    private static readonly RangeState _dummyRangeState = new RangeState {Range = MatrixRange.InvalidRange, Sheet = null};
		/// <summary>
		/// Fills slot 3 with the third argument and evaluates ThreeArgResult; if the arguments end
		/// after two, TwoArgResult runs instead. It is declared before Arg2Visitor because static
		/// initializers run in textual order, and Arg2Visitor would otherwise capture null.
		/// </summary>
		public static ICurryingVisitor<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, RangeState>> Arg3Visitor = new CurryRangeState<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, RangeState>(CurryArgument.Assign3Of3, TwoArgResult, CurryVisitor<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, RangeState>>.CalculatedReturn(ThreeArgResult));

    /// <summary>
    /// Fills slot 2 with the second argument; if the arguments end after only one, the result is
    /// CurryResult.InvalidValue.
    /// </summary>
    public static ICurryingVisitor<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, RangeState>> Arg2Visitor = new CurryRangeState<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, RangeState>(
		CurryArgument.Assign2Of3, CurryResult.InvalidValue<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, RangeState>>, Arg3Visitor);

		/// <summary>
		/// Empty and Unset lookup values are compared as the integer 0, while any other special
		/// type code is passed to the comparer as its own state.
		/// </summary>
		public override CurryState<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, RangeState>> VisitSpecial(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, RangeState> state, VariantTypeCode specialType)
    {
			switch (specialType)
			{
			  case VariantTypeCode.Empty:
			  case VariantTypeCode.Unset:
          {
            var visitor = new VisitorWithState<int, int>(MatchAndLookupValueComparison.Visitor, 0);
            return CurryState.Create(Tuple.Create((IRuntimeValueVisitor<IRuntimeFunctionContext, int>) visitor, _dummyRangeState, _dummyRangeState), Arg2Visitor);
          }
				default:
          {
            var visitor = new VisitorWithState<VariantTypeCode, int>(MatchAndLookupValueComparison.Visitor, specialType);
            return CurryState.Create(Tuple.Create((IRuntimeValueVisitor<IRuntimeFunctionContext, int>) visitor, _dummyRangeState, _dummyRangeState), Arg2Visitor);
          }
			}
    }
    
    /// <summary>
    /// Every typed overload builds the same comparer over its own value type and starts a fresh
    /// tuple, ignoring the incoming state, because this value is always the first argument.
    /// </summary>
    public override CurryState<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, RangeState>> Visit(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, RangeState> state, bool value)
		{
			var visitor = new VisitorWithState<bool, int>(MatchAndLookupValueComparison.Visitor, value);
			return CurryState.Create(Tuple.Create((IRuntimeValueVisitor<IRuntimeFunctionContext, int>) visitor, _dummyRangeState, _dummyRangeState), Arg2Visitor);
		}
		public override CurryState<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, RangeState>> Visit(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, RangeState> state, double value)
		{
			var visitor = new VisitorWithState<double, int>(MatchAndLookupValueComparison.Visitor, value);
			return CurryState.Create(Tuple.Create((IRuntimeValueVisitor<IRuntimeFunctionContext, int>) visitor, _dummyRangeState, _dummyRangeState), Arg2Visitor);
		}
		public override CurryState<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, RangeState>> Visit(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, RangeState> state, int value)
		{
			var visitor = new VisitorWithState<int, int>(MatchAndLookupValueComparison.Visitor, value);
			return CurryState.Create(Tuple.Create((IRuntimeValueVisitor<IRuntimeFunctionContext, int>) visitor, _dummyRangeState, _dummyRangeState), Arg2Visitor);
		}
		public override CurryState<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, RangeState>> Visit(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, RangeState> state, string value)
		{
			var visitor = new VisitorWithState<string, int>(MatchAndLookupValueComparison.Visitor, value);
			return CurryState.Create(Tuple.Create((IRuntimeValueVisitor<IRuntimeFunctionContext, int>) visitor, _dummyRangeState, _dummyRangeState), Arg2Visitor);
		}
		public override CurryState<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, RangeState>> Visit(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, RangeState> state, decimal value)
		{
			var visitor = new VisitorWithState<decimal, int>(MatchAndLookupValueComparison.Visitor, value);
			return CurryState.Create(Tuple.Create((IRuntimeValueVisitor<IRuntimeFunctionContext, int>) visitor, _dummyRangeState, _dummyRangeState), Arg2Visitor);
		}
		public override CurryState<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, RangeState>> Visit(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, RangeState> state, DateTime value)
		{
			var visitor = new VisitorWithState<DateTime, int>(MatchAndLookupValueComparison.Visitor, value);
			return CurryState.Create(Tuple.Create((IRuntimeValueVisitor<IRuntimeFunctionContext, int>) visitor, _dummyRangeState, _dummyRangeState), Arg2Visitor);
		}
		public override CurryState<Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, RangeState>> Visit(IRuntimeFunctionContext context, Tuple<IRuntimeValueVisitor<IRuntimeFunctionContext, int>, RangeState, RangeState> state, Guid value)
		{
			var visitor = new VisitorWithState<Guid, int>(MatchAndLookupValueComparison.Visitor, value);
			return CurryState.Create(Tuple.Create((IRuntimeValueVisitor<IRuntimeFunctionContext, int>) visitor, _dummyRangeState, _dummyRangeState), Arg2Visitor);
		}	
  }
}
