/*
 * Base visitor that sorts a value into verified or failed and returns a subclass-supplied Variant
 * for each outcome. These values fail: errors, app-defined values, the empty kinds, missing cells,
 * numeric zero, and strings that are blank or exactly "0" after trimming. Any bool, byte array,
 * date, Guid, list or nonzero number is verified. Enhanced values are unwrapped first. Arrays
 * either yield the item at the current elementwise position or become a lazy adapter that applies
 * the visitor to each element. VerifyingVisitorBaseZeroTrue verifies numeric zero as well.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;

public abstract class VerifyingVisitorBase<TState> : RuntimeValueVisitorWithStateResolvedValue<IRuntimeFunctionContext, TState, Variant> {
    protected abstract Variant VerifiedResult(IRuntimeFunctionContext context, TState state);
    protected abstract Variant FailedResult(IRuntimeFunctionContext context, TState state);

    /// <summary>
    /// During elementwise evaluation, only the item at the current position is checked. For
    /// example, position (3,2) against a 2x2 array lies outside its range and is handled as an
    /// Error special, which fails.
    /// </summary>
    public override Variant Visit(IRuntimeFunctionContext context, TState state, IValueArray value) {
      if (context.InElementwiseArrayEvaluation) {
        MatrixPos pos = context.ElementwiseArrayPosition;
        if (!value.Range.Contains(pos)) {
          return VisitSpecial(context, state, VariantTypeCode.Error);
        }
        return value.GetItem(pos).Accept(context, state, this);
      }
      // Outside elementwise evaluation, the adapter is returned as a value that carries the same
      // context and state. ElementwiseOp then verifies each element as it is read.
      var adapter = new ElementwiseArrayAdapterWithState<TState>(value, context, state, ElementwiseOp);
      return RuntimeValueProxy.Proxy.CreateValue(adapter);
    }

    Variant ElementwiseOp(MatrixPos pos, IRuntimeFunctionContext context, TState state, Variant arrayElement) {
      return arrayElement.Accept(context, state, this);
    }

    public override Variant Visit(IRuntimeFunctionContext context, TState state, CalcValueError value) {
      return FailedResult(context, state);
    }

    public override Variant Visit(IRuntimeFunctionContext context, TState state, AppDefinedValue value) {
      return FailedResult(context, state);
    }

    /// <summary>
    /// A bool is verified whether it is true or false; only its presence counts.
    /// </summary>
    public override Variant Visit(IRuntimeFunctionContext context, TState state, bool value) {
      return VerifiedResult(context, state);
    }

    public override Variant Visit(IRuntimeFunctionContext context, TState state, byte[] value) {
      return VerifiedResult(context, state);
    }

    public override Variant Visit(IRuntimeFunctionContext context, TState state, DateTime value) {
      return VerifiedResult(context, state);
    }

    public override Variant Visit(IRuntimeFunctionContext context, TState state, decimal value) {
      if (value == 0) {
        return FailedResult(context, state);
      }
      return VerifiedResult(context, state);
    }

    public override Variant Visit(IRuntimeFunctionContext context, TState state, double value) {
      if (value == 0) {
        return FailedResult(context, state);
      }
      return VerifiedResult(context, state);
    }

    /// <summary>
    /// The wrapped value decides the outcome.
    /// </summary>
    public override Variant Visit(IRuntimeFunctionContext context, TState state, EnhancedValue value) {
      return value.Value.Accept(context, state, this);
    }

    public override Variant Visit(IRuntimeFunctionContext context, TState state, Guid value) {
      return VerifiedResult(context, state);
    }

    public override Variant Visit(IRuntimeFunctionContext context, TState state, IEnumerable<Variant> valueList) {
      return VerifiedResult(context, state);
    }

    public override Variant Visit(IRuntimeFunctionContext context, TState state, int value) {
      if (value == 0) {
        return FailedResult(context, state);
      }
      return VerifiedResult(context, state);
    }

    /// <summary>
    /// Trimming comes first. "   " fails as blank and " 0 " trims to "0" and fails. "00" and "0.0"
    /// are verified, because only the exact text "0" is treated as zero.
    /// </summary>
    public override Variant Visit(IRuntimeFunctionContext context, TState state, string value) {
      var trimmed = value.Trim();
      if (trimmed.Length == 0) {
        return FailedResult(context, state);
      }
      if (trimmed.Length <= 1 && trimmed.Equals("0")) {
        return FailedResult(context, state);
      }
      return VerifiedResult(context, state);
    }

    protected override Variant VisitMissingMatrixCell(IRuntimeFunctionContext context, TState state, ISheet sheet, MatrixPos pos) {
      return FailedResult(context, state);
    }

    public override Variant VisitSpecial(IRuntimeFunctionContext context, TState state, VariantTypeCode specialType) {
      switch (specialType) {
        case VariantTypeCode.Error:
        case VariantTypeCode.Empty:
        case VariantTypeCode.StickyEmpty:
        case VariantTypeCode.Unset:
          return FailedResult(context, state);
        default:
          // Any special type other than Error and the empty kinds (Empty, StickyEmpty, Unset) is
          // rejected with an exception rather than treated as filled in.
          throw new ArgumentOutOfRangeException();
      }
    }
  }

  /// <summary>
  /// Overrides only the three numeric cases so that zero is verified. Strings such as "0", errors
  /// and empties still fail as in the base.
  /// </summary>
  public abstract class VerifyingVisitorBaseZeroTrue<TState> : VerifyingVisitorBase<TState> {
    public override Variant Visit(IRuntimeFunctionContext context, TState state, double value) {
      return VerifiedResult(context, state);
    }

    public override Variant Visit(IRuntimeFunctionContext context, TState state, decimal value) {
      return VerifiedResult(context, state);
    }

    public override Variant Visit(IRuntimeFunctionContext context, TState state, int value) {
      return VerifiedResult(context, state);
    }
  }
