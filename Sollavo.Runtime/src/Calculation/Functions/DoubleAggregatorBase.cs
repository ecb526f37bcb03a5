/*
 * Base visitor that folds function arguments into a numeric aggregate held in
 * DoubleAggregatorState, starting from a zero value and a zero count. While a matrix cell or cell
 * range is being visited, InRange is raised on the state and then lowered on the returned state.
 * Values reached through a range therefore see InRange true while the base visitor handles them.
 * Arrays always arrive with the flag cleared. An error argument hands control to an
 * error-returning visitor, and skip markers and missing cells pass the state through unchanged.
 */
using System;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Structure;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.Calculation.Functions;

public class DoubleAggregatorBase : CurryingVisitorResolvedDouble<DoubleAggregatorState>
{
    public DoubleAggregatorBase()
    {
      CellRangeVisitAllowed = true;
    }

    public override CurryState<DoubleAggregatorState> StartState()
    {
      return CurryState.Create(new DoubleAggregatorState()
      {
        InRange = false,
        Value = 0,
        Count = 0,
      }, this);
    }

    protected override CurryState<DoubleAggregatorState> VisitMatrixCell(IRuntimeFunctionContext context, DoubleAggregatorState state, ICell matrixCell)
    {
      state.InRange = true;
      CurryState<DoubleAggregatorState> cs = base.VisitMatrixCell(context, state, matrixCell);
      // The flag is reset on the state the base call returned, since that state is the one that
      // continues the walk.
      cs.State.InRange = false;
      return cs;
    }

    protected override CurryState<DoubleAggregatorState> VisitCellRange(IRuntimeFunctionContext context, DoubleAggregatorState state, ISheet sheet, MatrixRange range)
    {
      state.InRange = true;
      CurryState<DoubleAggregatorState> cs = base.VisitCellRange(context, state, sheet, range);
      cs.State.InRange = false;
      return cs;
    }

    public override CurryState<DoubleAggregatorState> Visit(IRuntimeFunctionContext context, DoubleAggregatorState state, CalcValueError value)
    {
      CurryState<DoubleAggregatorState> cs;
      cs.State = state;
      // The next visitor is built by ReturnError for this error, so normal aggregation stops at
      // the first error argument.
      cs.NextVisitor = CurryVisitor<DoubleAggregatorState>.ReturnError(value);
      return cs;
    }

    public override CurryState<DoubleAggregatorState> Visit(IRuntimeFunctionContext context, DoubleAggregatorState state, IValueArray value)
    {
      state.InRange = false;
      return base.Visit(context, state, value);
    }

    public override CurryState<DoubleAggregatorState> VisitSpecial(IRuntimeFunctionContext context, DoubleAggregatorState state, VariantTypeCode specialType)
    {
      switch (specialType)
      {
        case VariantTypeCode.SkipParameter:
        case VariantTypeCode.AllMatches:
        case VariantTypeCode.FirstMatch:
          {
            // These markers carry no value, so the state is returned unchanged and this visitor
            // stays active for the next argument.
            return CurryState.Create(state, this);
          }

        case VariantTypeCode.EndOfParameters:
          {
            return base.VisitSpecial(context, state, specialType);
          }

        default:
          {
            throw new ArgumentOutOfRangeException("specialType");
          }
      }
    }

    protected override CurryState<DoubleAggregatorState> VisitMissingMatrixCell(IRuntimeFunctionContext context, DoubleAggregatorState state, ISheet sheet, MatrixPos pos)
    {
      // A missing cell inside a range adds nothing and leaves Value and Count as they were.
      return CurryState.Create(state, this);
    }
}
