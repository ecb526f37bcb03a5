/*
 * Implements a set of spreadsheet worksheet functions, each a class tagged with a FunctionMetadata
 * number and implementing IRuntimeFunction. Plain numeric functions pass a static double delegate
 * to a currying base class, which converts the arguments and wraps the result. SIGN and SUM
 * override per-type Visit methods of visitor bases, so the base picks the overload for each
 * resolved argument. The remaining classes implement Call, which checks the argument count and, on
 * a mismatch, records an error event on the context and returns the invalid-value error. Otherwise
 * Call hands the arguments to an Implementation method that resolves them through the
 * IRuntimeFunctionContext and returns a Variant.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Sollavo.Core.Values;
using Sollavo.Core;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Structure.Forms.Active.Standard;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Calculation.Functions;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Core.Matrix;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(39)]
    public class RuntimeFunctionMod : CurryDoubleBinary, IRuntimeFunction
    {
        public RuntimeFunctionMod()
            : base(Implementation)
        {
        }

        /// <summary>
        /// Floored modulo: the result takes the sign of the divisor. For 7 and -3, floor(7 / -3) is
        /// -3, so 7 - (-3 * -3) = -2. For -7 and 3, floor(-7 / 3) is -3, so -7 + 9 = 2.
        /// </summary>
        private static double Implementation(double number, double divisor)
        {
            // A zero divisor yields positive infinity rather than dividing. The currying base
            // receives this as an ordinary double result.
            if (divisor == 0)
            {
                return double.PositiveInfinity;
            }

            return number - divisor * System.Math.Floor(number / divisor);
        }
    }

    /// <summary>
    /// Binary multiplication, supplied to the CurryDoubleBinarySpecial base, which does all
    /// argument handling.
    /// </summary>
    [FunctionMetadata(1002)]
    public class RuntimeFunctionMultiply : CurryDoubleBinarySpecial, IRuntimeFunction
    {
        public RuntimeFunctionMultiply()
            : base(Implementation)
        {
        }

        private static double Implementation(double argLeft, double argRight)
        {
            return argLeft*argRight;
        }
    }

    [FunctionMetadata(473)]
    public class RuntimeFunctionNe : IRuntimeFunction
    {
        /// <summary>
        /// Accepts one or two arguments. Zero or more than two records an error event and yields
        /// the invalid-value error.
        /// </summary>
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments > 2 || arguments.NumArguments == 0)
            {
                RuntimeFunctionContextExtensions.RecordErrorEvent(context, "wrong number of arguments to function NE");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }

        /// <summary>
        /// Arguments are popped in order, so the first pop is the first argument. A missing second
        /// argument becomes Empty, which is then the result when the first argument resolves to an
        /// error.
        /// </summary>
        static Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            Variant arg0    = arguments.PopArg();
            Variant arg1    = arguments.HasArgsRemaining ? arguments.PopArg() : RuntimeValueProxy.Empty;
            Variant arg0Val = ResolveValueVisitor.Resolve(context, arg0, false);

            // An error in the first argument is replaced by the second argument, returned as given
            // without being resolved.
            if (arg0Val.IsError())                      return arg1;
            IValueArray array;

            // A cell-data array contributes its underlying value array, and a value array is used
            // directly. Any other resolved kind returns the first argument exactly as passed, not
            // the resolved value.
            if (arg0Val.IsCellDataArray())              array = arg0Val.ActualValue<ICellDataArray>().ValueArray;
            else if (arg0Val.IsValueArray())            array = arg0Val.ActualValue<IValueArray>();
            else                                        return arg0;

            // Whichever array was found is wrapped in an EntireArrayView so the caller receives a
            // view of the whole array.
            return RuntimeValueProxy.Create(new EntireArrayView(array));
        }
    }

    /// <summary>
    /// Unary negation through CurryDoubleUnary. An input of 0.0 produces -0.0 by IEEE rules.
    /// </summary>
    [FunctionMetadata(1013)]
    public class RuntimeFunctionNegate : CurryDoubleUnary, IRuntimeFunction
    {
        public RuntimeFunctionNegate()
            : base(Implementation)
        {
        }

        private static double Implementation(double argArg)
        {
            return -argArg;
        }
    }

    [FunctionMetadata(446)]
    public class RuntimeFunctionNz : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // Only more than one argument is rejected. Zero arguments are accepted and handled by
            // Implementation.
            if (arguments.NumArguments > 1)
            {
                RuntimeFunctionContextExtensions.RecordErrorEvent(context, "wrong number of arguments to function NZ");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // With no argument the result is StickyEmpty. A resolved Empty is also turned into
            // StickyEmpty, and every other resolved value, errors included, is returned unchanged.
            if (arguments.HasArgsRemaining)
            {
                Variant arg0Val = ResolveValueVisitor.Resolve(context, arguments.PopArg(), false);

                if (arg0Val.IsEmpty)                    return RuntimeValueProxy.StickyEmpty;
                return arg0Val;
            }

            return RuntimeValueProxy.StickyEmpty;
        }
    }

    [FunctionMetadata(298)]
    public class RuntimeFunctionOdd : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments != 1)
            {
                RuntimeFunctionContextExtensions.RecordErrorEvent(context, "wrong number of arguments to function ODD");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments.Arg0);
        }

        /// <summary>
        /// Rounds away from zero to the next odd integer, with a result of at least 1 in magnitude.
        /// A conversion failure yields the invalid-value error.
        /// </summary>
        public Variant Implementation(IRuntimeFunctionContext context, Variant number)
        {
            bool gotError = false;
            double doubleNumber = context.ResolveAndConvertToDouble(number, ref gotError);

            if (gotError)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            // The sign factor scales the magnitude to half size, so rounding up to a whole number
            // at that scale picks odd values. Assuming Ceiling with step 1 rounds up to a whole
            // number: 2 gives 1.5, ceil 2, then (2-0.5)/0.5 = 3. For -2, sign is -0.5: 1.5, ceil
            // 2, 1.5/-0.5 = -3. For 0: 0.5, ceil 1, 0.5/0.5 = 1.
            double sign = (doubleNumber < 0) ? -0.5 : 0.5;
            double result = ((ExcelMathHelpers.Ceiling((doubleNumber * sign) + 0.5, 1) - 0.5) / sign);
            return context.CreateValue(result);
        }
    }

    [FunctionMetadata(19)]
    public class RuntimeFunctionPi : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            bool gotError = false;

            // PI takes no arguments. Any argument count other than zero records an error event and
            // returns invalid-value.
            if (arguments.NumArguments != 0)
            {
                RuntimeFunctionContextExtensions.RecordErrorEvent(context, "wrong number of arguments to function PI");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            double result = Implementation(context, ref gotError);

            if (gotError)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return context.CreateValue(result);
        }

        /// <summary>
        /// Returns Math.PI and never sets gotError, so the error branch in Call is not reached
        /// through this method.
        /// </summary>
        public double Implementation(IRuntimeFunctionContext context, ref bool gotError)
        {
            return System.Math.PI;
        }
    }

    [FunctionMetadata(183)]
    public class RuntimeFunctionProduct : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // Between 1 and 30 arguments are accepted.
            if (arguments.NumArguments < 1 || arguments.NumArguments > 30)
            {
                RuntimeFunctionContextExtensions.RecordErrorEvent(context, "wrong number of arguments to function PRODUCT");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            return Implementation(context, arguments);
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            bool gotError = false;

            // Every argument is resolved and converted to a double. The callback flags any
            // conversion failure instead of stopping, so the product is still folded.
            IEnumerable<double> values = context.ResolveAndConvertToDoubles(arguments.ToArray(), () => { gotError = true; });

            // Aggregate multiplies the values pairwise, left to right. For 2, 3 and 4 that is
            // (2*3)*4 = 24.
            Variant result = context.CreateValue(values.Aggregate((v1, v2) => v1 * v2));

            // Checked after Aggregate: if the sequence is produced lazily, failures are only
            // reported while Aggregate enumerates it.
            if (gotError)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return result;
        }
    }

    [FunctionMetadata(63)]
    public class RuntimeFunctionRand : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // RAND takes no arguments. Its value comes from ExcelMathHelpers.Rand on each call, so
            // results are not cached here.
            if (arguments.NumArguments != 0)
            {
                RuntimeFunctionContextExtensions.RecordErrorEvent(context, "wrong number of arguments to function RAND");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context);
        }

        public Variant Implementation(IRuntimeFunctionContext context)
        {
            return context.CreateValue(ExcelMathHelpers.Rand());
        }
    }

    [FunctionMetadata(27)]
    public class RuntimeFunctionRound : CurryDoubleBinary, IRuntimeFunction
    {
        /// <summary>
        /// Relative nudge added before the floor. It absorbs binary representation error in
        /// candidates that should land exactly on a whole number.
        /// </summary>
        private const double FudgeFactor = 2.5e-16;

        public RuntimeFunctionRound()
            : base(Implementation)
        {
        }

        private static double Implementation(double argnumber, double argnumberOfDigits)
        {
            // Truncates toward zero, so 1.9 digits becomes 1 and -1.9 becomes -1.
            int numberOfDigits = (int)(argnumberOfDigits);          // Truncate

            // Negative inputs are rounded by magnitude so that halves round away from zero.
            if (argnumber < 0) return -Implementation(-argnumber, argnumberOfDigits);

            // Based on "Algorithms for Rounding Floating-Point Numbers Correctly"
            if (numberOfDigits > 0)
            {
                // With 2 digits this is 100. For 2.345, the product 234.5 may be stored slightly
                // below its true value; the candidate is then just under 235. Adding 235 * 2.5e-16
                // lifts it past 235, so floor gives 235 and the result is 2.35.
                double toRaiseTo = Math.Pow(10, numberOfDigits);    // Not to be confused with PowerOf10
                // Adding 0.5 and taking the floor rounds halves upward. Inputs here are never
                // negative.
                double candidate = (argnumber * toRaiseTo) + 0.5;

                return Math.Floor(candidate + Fudge(candidate)) / toRaiseTo;
            }
            else if (numberOfDigits < 0)
            {
                // Negative digits round to tens, hundreds and so on. For 1234 and -2: 1234 / 100 +
                // 0.5 = 12.84, floor 12, times 100 gives 1200.
                double toDivideBy = Math.Pow(10, -numberOfDigits);
                double candidate = (argnumber / toDivideBy) + 0.5;

                return Math.Floor(candidate + Fudge(candidate)) * toDivideBy;
            }
            else
            {
                // Zero digits rounds to an integer: 2.5 gives floor(3.0 + fudge) = 3, and through
                // the negative branch -2.5 gives -3.
                return Math.Floor(argnumber + 0.5 + Fudge(argnumber + 0.5));
            }
        }

        /// <summary>
        /// The nudge is proportional to the value, so it grows with magnitude. It stays far below
        /// one unit for any candidate where fractional digits still matter.
        /// </summary>
        static double Fudge(double value)
        {
            return value * FudgeFactor;
        }

    }

    /// <summary>
    /// ROUNDDOWN delegates entirely to ExcelMathHelpers.RoundDown with the raw digit count; no
    /// truncation is applied here.
    /// </summary>
    [FunctionMetadata(213)]
    public class RuntimeFunctionRounddown : CurryDoubleBinary, IRuntimeFunction
    {
        public RuntimeFunctionRounddown()
            : base(Implementation)
        {
        }

        private static double Implementation(double argnumber, double argnumberOfDigits)
        {
            return ExcelMathHelpers.RoundDown(argnumber, argnumberOfDigits);
        }
    }

    [FunctionMetadata(532)]
    public class RuntimeFunctionSb : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // One or two arguments are accepted. Implementation uses only the first.
            if (arguments.NumArguments < 1 || arguments.NumArguments > 2)
            {
                RuntimeFunctionContextExtensions.RecordErrorEvent(context, "wrong number of arguments to function SB");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }

        /// <summary>
        /// Marks the calling cell and then returns the first argument as passed, without resolving
        /// it.
        /// </summary>
        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // Suppress the bunny for this cell.
            ICell? cell = context.FunctionContext as ICell;
            // The flag is only set when the function context is a cell. In other contexts the
            // argument is still returned.
            if (cell is not null)
            {
                // GetOrCreateItem makes the metadata entry if it is absent, so repeated evaluation
                // just sets the same entry to true again.
                cell.MetadataValues.GetOrCreateItem(StandardRuntimeMetadata.SuppressBunny, out _).Value = true;
            }

            return arguments.Arg0;
        }
    }

    /// <summary>
    /// Sign function written as a visitor. Each Visit overload sets the curry state to -1, 0 or 1
    /// and ends the chain with SimpleReturn.
    /// </summary>
    [FunctionMetadata(26)]
    public class RuntimeFunctionSign : CurryingVisitorResolvedDouble<double>, IRuntimeFunction
    {
        /// <summary>
        /// Special type codes are handled separately. A DateTime yields a sign of 0, and every
        /// other special code produces the invalid-value state.
        /// </summary>
        public override CurryState<double> VisitSpecial(IRuntimeFunctionContext context, double state, VariantTypeCode value)
        {
            switch (value)
            {
            case VariantTypeCode.DateTime:
                {
                    double value2 = 0.0;
                    CurryState<double> result = new()
                    {
                        State = value2,
                        NextVisitor = CurryVisitor<double>.SimpleReturn,
                    };
                    return result;
                }
            default:
                return state.InvalidValue<double>();
            }
        }

        /// <summary>
        /// Booleans map to 1 for true and 0 for false, never -1.
        /// </summary>
        public override CurryState<double> Visit(IRuntimeFunctionContext context, double state, bool value)
        {
            CurryState<double> result = new()
            {
                State = value ? 1 : 0,
                NextVisitor = CurryVisitor<double>.SimpleReturn,
            };
            return result;
        }

        public override CurryState<double> Visit(IRuntimeFunctionContext context, double state, decimal value)
        {
            CurryState<double> result = new()
            {
                State = Math.Sign(value),
                NextVisitor = CurryVisitor<double>.SimpleReturn,
            };
            return result;
        }

        public override CurryState<double> Visit(IRuntimeFunctionContext context, double state, int value)
        {
            CurryState<double> result = new()
            {
                State = Math.Sign(value),
                NextVisitor = CurryVisitor<double>.SimpleReturn,
            };
            return result;
        }

        public override CurryState<double> Visit(IRuntimeFunctionContext context, double state, double value)
        {
            CurryState<double> result = new()
            {
                State = Math.Sign(value),
                NextVisitor = CurryVisitor<double>.SimpleReturn,
            };
            return result;
        }

        /// <summary>
        /// The text TRUE or FALSE in any letter case is treated as the integers 1 and 0, giving
        /// signs 1 and 0. Other text falls back to the base visitor's string handling.
        /// </summary>
        public override CurryState<double> Visit(IRuntimeFunctionContext context, double state, string value)
        {
            if (value.EqualsIgnoreCase("TRUE")) return Visit(context, state, 1);
            if (value.EqualsIgnoreCase("FALSE")) return Visit(context, state, 0);
            return base.Visit(context, state, value);
        }
    }

    [FunctionMetadata(15)]
    public class RuntimeFunctionSin : CurryDoubleUnary, IRuntimeFunction
    {
        public RuntimeFunctionSin()
            : base(Implementation)
        {
        }

        private static double Implementation(double argnumber)
        {
            return Math.Sin(argnumber);
        }
    }

    [FunctionMetadata(229)]
    public class RuntimeFunctionSinh : IRuntimeFunction
    {
        /// <summary>
        /// Unlike most functions here, a wrong count does not return at once. It sets gotError,
        /// still converts the first argument when one exists, and only then returns invalid-value.
        /// </summary>
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            bool gotError = false;

            if (arguments.NumArguments != 1)
            {
                RuntimeFunctionContextExtensions.RecordErrorEvent(context, "wrong number of arguments to function SINH");
                gotError = true;
            }

            // With no arguments the value defaults to 0, but gotError is already set, so the
            // default is never used for a result.
            double arg1 = (arguments.NumArguments > 0) ? context.ResolveAndConvertToDouble(arguments.Arg0, ref gotError) : 0;

            if (gotError)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            double result = Implementation(arg1);
            return context.CreateValue(result);
        }

        public double Implementation(double argnumber)
        {
            return Math.Sinh(argnumber);
        }
    }

    [FunctionMetadata(20)]
    public class RuntimeFunctionSqrt : CurryDoubleUnary, IRuntimeFunction
    {
        public RuntimeFunctionSqrt()
            : base(Implementation)
        {
        }

        /// <summary>
        /// Negative inputs give NaN without calling Math.Sqrt. Positive infinity gives infinity
        /// from Math.Sqrt, which is also turned into NaN, and a NaN input stays NaN.
        /// </summary>
        private static double Implementation(double argnumber)
        {
            if (argnumber < 0)
            {
                return double.NaN;
            }
            var result = Math.Sqrt(argnumber);
            if (double.IsNaN(result) || double.IsInfinity(result))
            {
                return double.NaN;
            }
            return result;
        }
    }

    /// <summary>
    /// Binary subtraction, left minus right, through the CurryDoubleBinarySpecial base.
    /// </summary>
    [FunctionMetadata(1001)]
    public class RuntimeFunctionSubtract : CurryDoubleBinarySpecial, IRuntimeFunction
    {
        public RuntimeFunctionSubtract()
            : base(Implementation)
        {
        }

        private static double Implementation(double argLeft, double argRight)
        {
            return argLeft-argRight;
        }
    }

    /// <summary>
    /// SUM, built on the double aggregator. The visitor overloads decide how each resolved item
    /// changes the running Value.
    /// </summary>
    [FunctionMetadata(4)]
    public class RuntimeFunctionSum : DoubleAggregatorBase, IRuntimeFunction
    {
        public override CurryState<DoubleAggregatorState> Visit(IRuntimeFunctionContext context, DoubleAggregatorState state, bool value)
        {
            // Booleans coming from a range or from element-wise array evaluation are skipped.
            // Booleans given directly count as 1 or 0 and also raise Count.
            if (state.InRange || context.InElementwiseArrayEvaluation)
            {
                return state.Create(this);
            }

            state.Count++;
            state.Value += ((value != false) ? 1 : 0);
            return state.Create(this);
        }

        public override CurryState<DoubleAggregatorState> Visit(IRuntimeFunctionContext context, DoubleAggregatorState state, string value)
        {
            // Text from a range or element-wise array evaluation is ignored. Text given directly
            // produces the invalid-value state.
            if (state.InRange || context.InElementwiseArrayEvaluation)
            {
                return state.Create(this);
            }

            return state.InvalidValue<DoubleAggregatorState>();
        }

        /// <summary>
        /// Numbers are always added, whatever their source.
        /// </summary>
        public override CurryState<DoubleAggregatorState> Visit(IRuntimeFunctionContext context, DoubleAggregatorState state, double value)
        {
            state.Value += value;
            return state.Create(this);
        }

        public override Variant GetResult(IRuntimeFunctionContext context, DoubleAggregatorState state)
        {
            return RuntimeValueProxy.Create(state.Value);
        }
    }

    [FunctionMetadata(345)]
    public class RuntimeFunctionSumif : IRuntimeFunction
    {
        // CalcFunction:SUMIF
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments < 2 || arguments.NumArguments > 3)
            {
                RuntimeFunctionContextExtensions.RecordErrorEvent(context, "wrong number of arguments to function SUMIF");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }

        /// <summary>
        /// The first argument is the range tested against the criterion. The optional third
        /// argument is the range whose cells are summed, and it defaults to the first range.
        /// </summary>
        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // A first argument that is not an enumerable reference yields the invalid-reference
            // error before the criterion is looked at.
            if (arguments.Arg0.IsEnumerableReference() == false)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidReference;
            }

            // The criterion is fully resolved to a value, and an error there is returned as the
            // result.
            Variant arg2Val = context.DeepResolveToValue(arguments.Arg1);
            if (arg2Val.IsError())              return arg2Val;

            ValueCriterion criterion = new ValueCriterion(arg2Val);

            // Missing items are skipped, so only existing cells of the tested range are visited.
            var sumArrayResult = context.ResolveToEnumerable(arguments.Arg0, MissingItemHandling.Skip);
            if (sumArrayResult.IsFailure)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidReference;
            }

            var range = arguments.Arg0.ActualValue<IReference>();
            IReference criteria = range;

            if (arguments.NumArguments == 3)
            {
                criteria = arguments.Arg2.ActualValue<IReference>();
            }

            if (range == null && criteria == null)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidReference;
            }

            double retVal = 0;

            // Indirect references are resolved first. Either reference that is not a
            // RangeReference afterwards becomes null, which leads to the invalid-reference error.
            RangeReference? sumRangeReference = (criteria?.ReferenceType == ReferenceType.Indirect) ?
                criteria.ResolveIndirect() as RangeReference : criteria as RangeReference;
            RangeReference? rangeReference = (range.ReferenceType == ReferenceType.Indirect) ?
                range.ResolveIndirect() as RangeReference : range as RangeReference;


            if (sumRangeReference is not null && rangeReference is not null)
            {
                MatrixRange sumRangeRange = sumRangeReference.Position.Position;
                MatrixRange rangeRange = rangeReference.Position.Position;
                // A single zero Variant is reused for every cell that cannot be resolved, rather
                // than created per cell.
                Variant zeroVariant = context.CreateValue(0.0);                                         // Cache double

                foreach (var item in sumArrayResult.Value)
                {
                    if (criterion.MeetsCriterion(context, item.Item))
                    {
                        // Maps the matching cell by its offset from the tested range's top-left
                        // onto the summed range. With the tested range starting at row 2, column 1
                        // and the summed range at row 10, column 3, an item at row 4, column 1
                        // maps to row 12, column 3.
                        MatrixPos mappedPos = new MatrixPos(sumRangeRange.Row1 + Math.Abs(item.Position.Row - rangeRange.Row1),
                            sumRangeRange.Column1 + Math.Abs(item.Position.Column - rangeRange.Column1));

                        // The child reference is created on the sheet if it does not exist, so a
                        // summed cell outside the populated area still gets a reference to
                        // resolve.
                        CellReference childReference = new CellReference(sumRangeReference.Sheet.GetChildReference(mappedPos, createIfNotFound: true), false, false);
                        if (!context.ReferenceResolver.TryResolveToValue(childReference, out Variant value))
                        {
                            value = zeroVariant;
                        }
                        // The first error among matching summed cells ends the loop and is
                        // returned as the result.
                        if (value.IsError()) return value;
                        
                        // Values are converted to double with 0 as the fallback, so non-numeric
                        // matches add nothing.
                        retVal += context.ResolveAndConvertToDouble(value, 0);
                    }
                }
            }
            else
            {
                return RuntimeValueProxy.RuntimeErrorInvalidReference;
            }

            return context.CreateValue(retVal);
        }
    }
}
