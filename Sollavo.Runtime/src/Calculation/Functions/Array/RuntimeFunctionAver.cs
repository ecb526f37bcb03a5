/*
 * Implements AVER by choosing one of two visitors and a pair of result values from the argument
 * count, then having the first argument dispatch itself to that visitor with the pair as state.
 * Call admits 1 to 4 arguments. Implementation resolves any extra arguments into the state pair,
 * or into a mode that must be 0 or 1. The nested visitors only narrow their SimpleVerVisitor
 * bases: an error value always becomes the invalid-value error.
 */
using System;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
  [FunctionMetadata(513)]
  public class RuntimeFunctionAver : IRuntimeFunction
  {
    /// <summary>
    /// Used for the 1- and 3-argument forms and for mode 1. Outside elementwise array evaluation it
    /// rejects every scalar, so a number or string given directly yields the invalid-value error.
    /// Inside that evaluation each element goes to the base visitor.
    /// </summary>
    public class SimpleAverVisitor : SimpleVerVisitor
    {
      /// <summary>
      /// Whatever error comes in, the result is the generic invalid-value error, not the original
      /// error.
      /// </summary>
      public override Variant Visit(
        IRuntimeFunctionContext context,
        Tuple<Variant, Variant> state,
        Sollavo.Runtime.Calculation.Values.CalcValueError value)
      {
        return Sollavo.Runtime.Calculation.Values.RuntimeValueProxy.RuntimeErrorInvalidValue;
      }

      public override Variant Visit(
        IRuntimeFunctionContext context,
        Tuple<Variant, Variant> state,
        bool value)
      {
        return !context.InElementwiseArrayEvaluation
          ? Sollavo.Runtime.Calculation.Values.RuntimeValueProxy.RuntimeErrorInvalidValue
          : base.Visit(context, state, value);
      }

      public override Variant Visit(
        IRuntimeFunctionContext context,
        Tuple<Variant, Variant> state,
        double value)
      {
        return !context.InElementwiseArrayEvaluation
          ? Sollavo.Runtime.Calculation.Values.RuntimeValueProxy.RuntimeErrorInvalidValue
          : base.Visit(context, state, value);
      }

      public override Variant Visit(
        IRuntimeFunctionContext context,
        Tuple<Variant, Variant> state,
        int value)
      {
        return !context.InElementwiseArrayEvaluation
          ? Sollavo.Runtime.Calculation.Values.RuntimeValueProxy.RuntimeErrorInvalidValue
          : base.Visit(context, state, value);
      }

      public override Variant Visit(
        IRuntimeFunctionContext context,
        Tuple<Variant, Variant> state,
        string value)
      {
        return !context.InElementwiseArrayEvaluation
          ? Sollavo.Runtime.Calculation.Values.RuntimeValueProxy.RuntimeErrorInvalidValue
          : base.Visit(context, state, value);
      }

      /// <summary>
      /// Outside elementwise evaluation, Empty, StickyEmpty and Unset all collapse to
      /// Variant.Empty, while any other special type code throws ArgumentOutOfRangeException
      /// instead of returning an error value.
      /// </summary>
      public override Variant VisitSpecial(
        IRuntimeFunctionContext context,
        Tuple<Variant, Variant> state,
        VariantTypeCode specialType)
      {
        if (!context.InElementwiseArrayEvaluation)
        {
          switch (specialType)
          {
            case VariantTypeCode.Empty:
            case VariantTypeCode.StickyEmpty:
            case VariantTypeCode.Unset:
              return Variant.Empty;
            default:
              throw new ArgumentOutOfRangeException();
          }
        }
        else
          return base.VisitSpecial(context, state, specialType);
      }
    }

    /// <summary>
    /// Used for mode 0 and the 4-argument form; it leaves scalar and special values to its base and
    /// only remaps errors.
    /// </summary>
    public class SimpleAverVisitorZeroTrue : SimpleVerVisitorZeroTrue
    {
      public override Variant Visit(
        IRuntimeFunctionContext context,
        Tuple<Variant, Variant> state,
        Sollavo.Runtime.Calculation.Values.CalcValueError value)
      {
        return Sollavo.Runtime.Calculation.Values.RuntimeValueProxy.RuntimeErrorInvalidValue;
      }
    }

    /// <summary>
    /// Each visitor is created once per function instance and reused across calls.
    /// </summary>
    private readonly SimpleAverVisitor _visitor = new SimpleAverVisitor();
    private readonly SimpleAverVisitorZeroTrue _visitorZeroTrue = new SimpleAverVisitorZeroTrue();

    public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
    {
      // Only a count outside 1 to 4 is reported through RecordErrorEvent; the error returns inside
      // Implementation record no event.
      if (arguments.NumArguments >= 1 && arguments.NumArguments <= 4)
        return this.Implementation(context, arguments);
      context.RecordErrorEvent("wrong number of arguments to function AVER", new object[0]);
      return Sollavo.Runtime.Calculation.Values.RuntimeValueProxy.RuntimeErrorInvalidValue;
    }

    public Variant Implementation(
      IRuntimeFunctionContext context,
      FunctionArguments<Variant> arguments)
    {
      switch (arguments.NumArguments)
      {
        case 1:
          return arguments.Arg0.Accept<IRuntimeFunctionContext, Tuple<Variant, Variant>, Variant>(
            context,
            Tuple.Create<Variant, Variant>(Variant.True, Variant.False),
            this._visitor);
        case 2:
          // The second argument is a mode; if it does not resolve to an int, the call fails before
          // Arg0 is visited.
          int? mode = ValueResolver.ResolveInt(context, arguments.Arg1);
          if (!mode.HasValue)
            return Sollavo.Runtime.Calculation.Values.RuntimeValueProxy.RuntimeErrorInvalidValue;
          switch (mode.Value)
          {
            case 0:
              return arguments.Arg0
                .Accept<IRuntimeFunctionContext, Tuple<Variant, Variant>, Variant>(context,
                  Tuple.Create<Variant, Variant>(Variant.True, Variant.False),
                  this._visitorZeroTrue);
            case 1:
              // Mode 1 resolves Arg0 first, then visits the resolved value with a pair of that
              // same value and integer zero.
              Variant state = ResolveValueVisitor.Resolve(context, arguments.Arg0, false);
              return state.Accept<IRuntimeFunctionContext, Tuple<Variant, Variant>, Variant>(context,
                Tuple.Create<Variant, Variant>(state, Variant.ZeroInt32),
                this._visitor);
            default:
              return Sollavo.Runtime.Calculation.Values.RuntimeValueProxy.RuntimeErrorInvalidValue;
          }
        case 3:
          // Both extra arguments are resolved before the visit and replace the (True, False)
          // default pair.
          Variant verifiedResult = ResolveValueVisitor.Resolve(context, arguments.Arg1, false);
          Variant failedResult = ResolveValueVisitor.Resolve(context, arguments.Arg2, false);
          return arguments.Arg0.Accept<IRuntimeFunctionContext, Tuple<Variant, Variant>, Variant>(context,
            Tuple.Create<Variant, Variant>(verifiedResult, failedResult),
            this._visitor);
        case 4:
          Variant zeroTrueVerifiedResult = ResolveValueVisitor.Resolve(context, arguments.Arg1, false);
          Variant zeroTrueFailedResult = ResolveValueVisitor.Resolve(context, arguments.Arg2, false);
          // The fourth argument must resolve to exactly 0 to select the zero-true visitor; 1 or an
          // unresolvable value gives the invalid-value error.
          int? zeroTrueMode = ValueResolver.ResolveInt(context, arguments.Arg3);
          return !zeroTrueMode.HasValue || zeroTrueMode.Value != 0
            ? Sollavo.Runtime.Calculation.Values.RuntimeValueProxy.RuntimeErrorInvalidValue
            : arguments.Arg0.Accept<IRuntimeFunctionContext, Tuple<Variant, Variant>, Variant>(context,
              Tuple.Create<Variant, Variant>(zeroTrueVerifiedResult, zeroTrueFailedResult),
              this._visitorZeroTrue);
        // Any other count can only arrive when Implementation is called without Call.
        default:
          return Sollavo.Runtime.Calculation.Values.RuntimeValueProxy.RuntimeErrorInvalidValue;
      }
    }
  }
}
