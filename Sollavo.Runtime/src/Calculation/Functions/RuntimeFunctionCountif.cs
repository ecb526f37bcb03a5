/*
 * Implements a set of spreadsheet runtime functions, each tagged with a numeric function id and
 * exposed through IRuntimeFunction. Some classes check the argument count in Call, record an error
 * event and return an invalid-value error, and otherwise resolve the arguments and pass them to
 * Implementation. Others are built from curry visitors that take the arguments one at a time into
 * a state value and run a final calculation once the last one arrives. COUNTIF walks a sheet range
 * with a small state machine that counts either scalar matches or cell-by-cell array matches.
 */
using Sollavo.Runtime.Calculation.Reference;
using System;
using System.Linq;
using Sollavo.Core;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Structure.Forms;

using Tuple_RangeState = System.Tuple<Sollavo.Runtime.Structure.Forms.ISheet, Sollavo.Core.Matrix.MatrixRange, string>;

namespace Sollavo.Runtime.Calculation.Functions
{
    /// <summary>
    /// COUNTIF is built as a chain of curry visitors: a range argument becomes the state, then a
    /// text criterion completes it, then DoCount runs. An argument of any other kind at either step
    /// yields an invalid-value result.
    /// </summary>
    [FunctionMetadata(346)]
    public class RuntimeFunctionCountif : CurryRange<Tuple_RangeState>, IRuntimeFunction
    {
        /// <summary>
        /// The nesting fixes the argument order, with the range outermost and the criterion inner,
        /// so the criterion step always receives the sheet and range that the range step stored.
        /// </summary>
        public RuntimeFunctionCountif()
            : base(ProcessRangeArg, CurryResult.InvalidValue<Tuple_RangeState>,
                new CurryText<Tuple_RangeState>(ProcessCriteriaArg, CurryResult.InvalidValue<Tuple_RangeState>,
                    CurryVisitor<Tuple_RangeState>.CalculatedReturn(DoCount))
            )
        { }

        /// <summary>
        /// One accumulator instance is shared by the value visitor and the range walker, so every
        /// cell is judged by the same criterion parsed from Item3. Counting starts at Int32 zero in
        /// the Initial state. The result is a count, an array of counts, or an error value,
        /// depending on where the state machine ends.
        /// </summary>
        private static Variant DoCount(IRuntimeFunctionContext context, Tuple_RangeState state)
        {
            var accumulator = new CountIfAccumulator(new ValueCriterion(state.Item3));
            var visitor = new ResolvedMatrixRangeAccumulatorWithState<IRuntimeFunctionContext, CountIfState>(
                new CountIfValueVisitor(accumulator),
                accumulator);
            var result = visitor.VisitRange(context,
                new CountIfState { Accumulation = Variant.ZeroInt32, State = TransitionState.Initial},
                state.Item1, state.Item2);
            return result.Accumulation;
        }

        private static Tuple_RangeState ProcessCriteriaArg(IRuntimeFunctionContext context, Tuple_RangeState state,
            string value)
        {
            // Keeps the sheet and range from the previous step and replaces the empty placeholder
            // criterion with the supplied text.
            return Tuple.Create(state.Item1, state.Item2, value);
        }

        private static Tuple_RangeState ProcessRangeArg(IRuntimeFunctionContext context, Tuple_RangeState state,
            ISheet sheet, MatrixRange range)
        {
            // The incoming state is ignored, and the criterion starts empty until
            // ProcessCriteriaArg fills it in.
            return Tuple.Create(sheet, range, string.Empty);
        }

        /// <summary>
        /// Adds no behaviour to its base; it only binds the generic types and routes each visited
        /// value to the shared accumulator.
        /// </summary>
        private class CountIfValueVisitor : RuntimeValueVisitorAccumulatorWithState<IRuntimeFunctionContext, CountIfState>
        {
            public CountIfValueVisitor(IAccumulatorWithState<IRuntimeFunctionContext, CountIfState, Variant> accumulator)
                : base(accumulator)
            {
            }
        }

        /// <summary>
        /// Mutable state that Accumulate changes and returns as the same instance, except when it
        /// returns the shared ErrorState.
        /// </summary>
        private class CountIfState
        {
            public bool OnlyNullScalarsSoFar { get; set; }

            /// <summary>
            /// Records whether the range has so far produced scalars, arrays or a conflict.
            /// </summary>
            public TransitionState State { get; set; }

            /// <summary>
            /// Holds an Int32 count in Scalar mode, an array of per-cell counts in Array mode, or
            /// an error value.
            /// </summary>
            public Variant Accumulation { get; set; }
        }

        /// <summary>
        /// Initial lasts until the first non-empty value arrives, and that value fixes the mode as
        /// Scalar or Array. Seeing the other kind of value later moves the state to Error, and no
        /// transition ever leaves Error.
        /// </summary>
        private enum TransitionState
        {
            Initial,
            Scalar,
            Array,
            Error
        }

        private class CountIfAccumulator : IAccumulatorWithState<IRuntimeFunctionContext, CountIfState, Variant>
        {
            private readonly ValueCriterion _criterion;

            public CountIfAccumulator(ValueCriterion criterion)
            {
                _criterion = criterion;
            }

            /// <summary>
            /// Works in two passes: it first updates the transition state from the kind of value
            /// received, then counts according to the resulting mode.
            /// </summary>
            public CountIfState Accumulate(IRuntimeFunctionContext context, CountIfState state, Variant value)
            {
                // Empty strings neither change the mode nor get counted, so blank cells cannot
                // trigger a scalar/array conflict.
                var isEmpty = value.IsString && value.AsString.Length == 0;
                // ResolveArrayVisitor returns null for a non-array value, and these null checks
                // are what tell scalar input apart from array input.
                var newArray = ResolveArrayVisitor.Resolve(context, value);
                var accumulatedArray = ResolveArrayVisitor.Resolve(context, state.Accumulation);
                // Once the accumulation holds an error, the state is forced to Error, even when
                // the current value is empty.
                if (state.Accumulation.IsError())
                {
                    state.State = TransitionState.Error;
                }
                else if (!isEmpty)
                {
                    switch (state.State)
                    {
                        case TransitionState.Error:
                            break;
                        case TransitionState.Initial:
                            // The first non-empty value decides the mode. For example, a number
                            // gives Scalar and an array value gives Array.
                            state.State = newArray == null ? TransitionState.Scalar : TransitionState.Array;
                            break;
                        case TransitionState.Scalar:
                            // If a range has given Scalar, a later array value switches to Error.
                            // The Array branch below does the mirror of this.
                            if (newArray != null)
                                state.State = TransitionState.Error;
                            break;
                        case TransitionState.Array:
                            if (newArray == null)
                                state.State = TransitionState.Error;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }

                // Empty strings are skipped.
                if (isEmpty)
                {
                    return state;
                }

                switch (state.State)
                {
                    case TransitionState.Initial:
                        return state;
                    case TransitionState.Scalar:
                        // A scalar that meets the criterion raises the count by one. For example,
                        // a count of 2 and a match give 3, and a non-match leaves Accumulation
                        // untouched.
                        var meetsCriteria = _criterion.MeetsCriterion(context, value, false);
                        var accumulator = state.Accumulation.AsInt32;
                        state.Accumulation = meetsCriteria ? Variant.Create(++accumulator) : state.Accumulation;
                        break;
                    case TransitionState.Array:
                        // On the first array, Accumulation is still the Int32 zero, so it does not
                        // resolve to an array. CreateArray then builds a zero array with the new
                        // array's shape, so a 2x3 input gives a 2x3 grid of zeros.
                        if (accumulatedArray == null)
                        {
                            accumulatedArray = CreateArray(state.Accumulation, newArray);
                        }
                        // Every later array must match the accumulated shape exactly. A 2x3
                        // followed by a 3x2 returns ErrorState.
                        if ((accumulatedArray.NumCols != newArray.NumCols) ||
                            (accumulatedArray.NumRows != newArray.NumRows))
                        {
                            return ErrorState;
                        }
                        // Indices are 1-based. Each cell's count goes up by one when the same cell
                        // of the new array meets the criterion.
                        for (var row = 1; row <= accumulatedArray.NumRows; row++)
                        {
                            for (var col = 1; col <= accumulatedArray.NumCols; col++)
                            {
                                var rValue = newArray.GetItem(row, col);
                                var meetsCriteria2 = _criterion.MeetsCriterion(context, rValue, false);
                                var accumulator2 = accumulatedArray.GetItem(row, col).AsInt32;
                                if (meetsCriteria2)
                                {
                                    accumulatedArray.SetItem(row, col, Variant.Create(++accumulator2));
                                }
                            }
                        }
                        // The array is wrapped back into a Variant so that the next call can
                        // resolve it again from Accumulation.
                        state.Accumulation = RuntimeValueProxy.Proxy.CreateValue(accumulatedArray);
                        break;
                    case TransitionState.Error:
                        // Returns the shared ErrorState rather than the state that was passed in.
                        return ErrorState;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                return state;
            }

            /// <summary>
            /// Fills a rows×cols array with copies of value, taking its shape from size.
            /// </summary>
            private static IValueArray CreateArray(Variant value, IValueArray size)
            {
                var rows = size.NumRows;
                var cols = size.NumCols;
                return new CalcValueArray(rows, cols, Enumerable.Repeat(value, rows*cols), "");
            }

            /// <summary>
            /// Shared static instance. Its Accumulation is already an invalid-value error, so any
            /// later call that receives it goes straight down the error branch at the top of
            /// Accumulate.
            /// </summary>
            private static readonly CountIfState ErrorState = new CountIfState
            {
                Accumulation = RuntimeValueProxy.RuntimeErrorInvalidValue, State = TransitionState.Error
            };
        }
    }

    /// <summary>
    /// DEFINESLICE takes a start, an end and an optional stride, and returns them packed as an
    /// app-defined slice value.
    /// </summary>
    [FunctionMetadata(1025)]
    public class RuntimeFunctionDefineslice : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            var error = false;

            // A wrong count only sets the flag and does not return. The arguments that are present
            // are still converted, and missing ones default to 0.
            if (arguments.NumArguments < 2 || arguments.NumArguments > 3)
            {
                context.RecordErrorEvent("wrong number of arguments to function DEFINESLICE");
                error = true;
            }

            var arg0 = arguments.NumArguments > 0
                ? context.ResolveAndConvertToDouble(arguments.Arg0, ref error)
                : 0;
            var arg1 = arguments.NumArguments > 1
                ? context.ResolveAndConvertToDouble(arguments.Arg1, ref error)
                : 0;
            var arg2 = arguments.NumArguments > 2
                ? context.ResolveAndConvertToDouble(arguments.Arg2, ref error)
                : 0;

            // One check covers both a bad argument count and any failed conversion to double.
            if (error)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arg0, arg1, arg2);
        }

        /// <summary>
        /// Each value is cast to int, which truncates toward zero. A stride of 0, which includes an
        /// omitted stride, gives a two-element list, so (1.9, 5) becomes [1, 5] while (1, 10, 2)
        /// becomes [1, 10, 2].
        /// </summary>
        public Variant Implementation(IRuntimeFunctionContext context, double argstart, double argend,
            double argstride)
        {
            Variant[] variants;

            if (argstride == 0)
            {
                variants = new[] {
                    RuntimeValueProxy.Proxy.CreateValue((int)argstart),
                    RuntimeValueProxy.Proxy.CreateValue((int)argend)
                };

            }
            else
            {
                variants = new[] {
                    RuntimeValueProxy.Proxy.CreateValue((int)argstart),
                    RuntimeValueProxy.Proxy.CreateValue((int)argend),
                    RuntimeValueProxy.Proxy.CreateValue((int)argstride)
                };
            }

            var list = RuntimeValueProxy.Proxy.CreateValueFromList(variants);

            // The list is tagged as SliceRange so that consumers can recognise it as a slice
            // rather than as ordinary data.
            return RuntimeValueProxy.Proxy.CreateValue(AppDefinedValue.Create(RuntimeAppDefinedValue.SliceRange, list));
        }
    }

    /// <summary>
    /// Binary division on doubles, built on CurryDoubleBinarySpecial.
    /// </summary>
    [FunctionMetadata(1003)]
    public class RuntimeFunctionDivide : CurryDoubleBinarySpecial, IRuntimeFunction
    {
        public RuntimeFunctionDivide()
            : base(Implementation)
        { }

        private static double Implementation(double argLeft, double argRight)
        {
            // An exact zero divisor returns positive infinity, whatever the sign of the numerator,
            // so 5/0, -5/0 and 0/0 all give +∞.
            if (argRight == 0.0)
            {
                return double.PositiveInfinity;
            }
            return argLeft/argRight;
        }
    }

    /// <summary>
    /// EVEN rounds a number away from zero to the next even integer.
    /// </summary>
    [FunctionMetadata(279)]
    public class RuntimeFunctionEven : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments != 1)
            {
                context.RecordErrorEvent("wrong number of arguments to function EVEN");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            return Implementation(context, arguments.Arg0);
        }

        public Variant Implementation(IRuntimeFunctionContext context, Variant number)
        {
            var error = false;
            var num = (context).ResolveAndConvertToDouble(number, ref error);
            if (error)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            // Multiplying by ±0.5 makes the value non-negative and measured in units of two, so it
            // can be rounded up to a whole number and scaled back. For example, 3 gives 1.5, which
            // rounds up to 2 and then becomes 4, and -3 gives 1.5, then 2, then -4. Zero stays 0.
            var sign = num < 0 ? -0.5 : 0.5;
            var evenNumber = ExcelMathHelpers.Ceiling(num*sign, 1.0) / sign;
            return context.CreateValue(evenNumber);
        }
    }

    /// <summary>
    /// EXP raises e to the given number, working on scalars and on arrays.
    /// </summary>
    [FunctionMetadata(21)]
    public class RuntimeFunctionExp : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments != 1)
            {
                context.RecordErrorEvent("wrong number of arguments to function EXP");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            return Implementation(context, arguments.Arg0);
        }

        private static Variant ExpDoubleValue(IRuntimeFunctionContext context, Variant value) =>
            context.UnaryOpDouble(VariantConversionErrors.Reject, value, Math.Exp);

        public Variant Implementation(IRuntimeFunctionContext context, Variant number)
        {
            var error = false;
            // Math.Exp is applied to each element of an array, or once to a scalar, and conversion
            // errors are rejected rather than coerced.
            var result = number.PerformArrayScalarUnaryOp(context, ref error, ExpDoubleValue);
            // Any error raised during the element-wise operation replaces the whole result with an
            // invalid-value error.
            if (error)
                result = context.CreateValue(CalcValueError.InvalidValue);
            return result;
        }
    }

    /// <summary>
    /// FACT returns the factorial of a number after converting it to an integer.
    /// </summary>
    [FunctionMetadata(184)]
    public class RuntimeFunctionFact : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments != 1)
            {
                context.RecordErrorEvent("wrong number of arguments to function FACT");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments.Arg0);
        }

        public Variant Implementation(IRuntimeFunctionContext context, Variant number)
        {
            // Use excel's convert to integer logic
            var error = false;
            var intValue = context.ResolveAndConvertToInt32(number, ref error);
            if (error)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            // 170! is the largest factorial that fits in a double, so inputs above 170, along with
            // negative inputs, return an invalid-number error.
            if (intValue < 0 || intValue > 170)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidNumber;
            }
            // The result is built in a double, multiplying from n down to 2. So 0 and 1 give 1,
            // and 4 gives 4×3×2 = 24.
            var result = 1.0;
            while (intValue > 1)
            {
                result *= intValue--;
            }
            return context.CreateValue(result);
        }
    }

    /// <summary>
    /// FLOOR is curried over two doubles. Assign1Of2 stores the number and Assign2Of2 stores the
    /// significance before Implementation runs.
    /// </summary>
    [FunctionMetadata(285)]
    public class RuntimeFunctionFloor : CurryDouble<Tuple<double, double>>, IRuntimeFunction
    {
        private static readonly ICurryingVisitor<Tuple<double, double>> _arg2Visitor =
            new CurryDouble<Tuple<double, double>>(
                CurryArgument.Assign2Of2, CurryResult.InvalidValue,
                CurryVisitor.CalculatedReturn<Tuple<double, double>>(Implementation));

        public RuntimeFunctionFloor()
            : base(CurryArgument.Assign1Of2, CurryResult.InvalidValue, _arg2Visitor)
        { }


        /// <summary>
        /// This override applies only to the first argument. An unset or app-defined first argument
        /// restarts from (0, 0) and is treated as the number 0. The second argument uses the base
        /// handling of special values.
        /// </summary>
        public override CurryState<Tuple<double, double>> VisitSpecial(IRuntimeFunctionContext context, 
            Tuple<double, double> state, VariantTypeCode specialType)
        {
            switch (specialType)
            {
                case VariantTypeCode.Unset:
                case VariantTypeCode.AppDefined:
                    return Visit(context, Tuple.Create(0.0, 0.0), 0.0);
            }
            return base.VisitSpecial(context, state, specialType);
        }

        private static Variant Implementation(IRuntimeFunctionContext context, Tuple<double, double> args)
        {
            var number = args.Item1;
            // A zero number returns 0 before significance is checked, so FLOOR(0, 0) gives 0
            // rather than a divide-by-zero error.
            if (SollavoMath.ApproximatelyZero(number))
            {
                return context.CreateValue(0.0);
            }
            var significance = args.Item2;
            if (SollavoMath.ApproximatelyZero(significance))
            {
                return RuntimeValueProxy.RuntimeErrorDivideByZero;
            }
            // A number and significance of opposite sign, such as FLOOR(5, -2), give an
            // invalid-number error.
            if (Math.Sign(number) != Math.Sign(significance))
            {
                return RuntimeValueProxy.RuntimeErrorInvalidNumber;
            }
            return context.CreateValue(ExcelMathHelpers.Floor(number, significance));
        }
    }

    /// <summary>
    /// INDEXER calls an indexer on a value with between 1 and 30 arguments.
    /// </summary>
    [FunctionMetadata(1024)]
    public class RuntimeFunctionIndexer : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments < 1 || arguments.NumArguments > 30)
            {
                context.RecordErrorEvent("wrong number of arguments to function INDEXER");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // The popped argument is the callee and is only shallow-resolved. It is taken before
            // ToArray, so it does not appear among the indexer arguments, each of which is
            // deep-resolved.
            var func = context.ShallowResolveToValue(arguments.PopArg());
            var args = arguments.ToArray(v => context.DeepResolveToValue(v));
            return LambdaHelper.CallIndexer(context, func, args);
        }
    }


    /// <summary>
    /// INT rounds a double down to an integer.
    /// </summary>
    [FunctionMetadata(25)]
    public class RuntimeFunctionInt : CurryDoubleUnary, IRuntimeFunction
    {
        public RuntimeFunctionInt()
            : base(Implementation)
        { }

        private static double Implementation(double number)
        {
            // A sign-dependent adjustment from FudgeFpNeg or FudgeFp is added to the number before
            // it is floored to a multiple of 1.
            var fudged = number < 0 ? ExcelMathHelpers.FudgeFpNeg(number) : ExcelMathHelpers.FudgeFp(number);
            return ExcelMathHelpers.Floor(number + fudged, 1);
        }
    }

    [FunctionMetadata(22)]
    public class RuntimeFunctionLn : CurryDoubleUnary, IRuntimeFunction
    {
        public RuntimeFunctionLn()
            : base(Implementation)
        { }

        private static double Implementation(double argnumber)
        {
            // The one-argument DoubleLog form is used here, whereas LOG10 passes base 10
            // explicitly.
            return ExcelMathHelpers.DoubleLog(argnumber);
        }
    }

    /// <summary>
    /// LOG takes a number and an optional base, both converted to double before the calculation.
    /// </summary>
    [FunctionMetadata(109)]
    public class RuntimeFunctionLog : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            var error = false;
            // As in DEFINESLICE, a wrong count only sets the flag, so conversion failures are
            // folded into the same invalid-value result.
            if (arguments.NumArguments < 1 || arguments.NumArguments > 2)
            {
                context.RecordErrorEvent("wrong number of arguments to function LOG");
                error = true;
            }
            var arg0 = arguments.NumArguments > 0
                ? context.ResolveAndConvertToDouble(arguments.Arg0, ref error)
                : 0;
            // An omitted base is passed on as 0, so ExcelMathHelpers.Log receives 0 for the
            // one-argument form.
            var arg1 = arguments.NumArguments > 1
                ? context.ResolveAndConvertToDouble(arguments.Arg1, ref error)
                : 0;
            if (error)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arg0, arg1);
        }

        public Variant Implementation(IRuntimeFunctionContext context, double argnumber, double argnumberBase)
        {
            return ExcelMathHelpers.Log(context, argnumber, argnumberBase);
        }
    }

    /// <summary>
    /// LOG10 is a unary double function that delegates to DoubleLog with a fixed base of 10.
    /// </summary>
    [FunctionMetadata(23)]
    public class RuntimeFunctionLog10 : CurryDoubleUnary, IRuntimeFunction
    {
        public RuntimeFunctionLog10()
            : base(Implementation)
        { }

        private static double Implementation(double argnumber)
        {
            return ExcelMathHelpers.DoubleLog(argnumber, 10);
        }
    }
}
