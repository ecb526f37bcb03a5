/*
 * Builds a date serial number from year, month and day integers. This instance visits the first
 * argument, the static _arg2Visitor the second and _arg3Visitor the third, each filling one slot
 * of the three-integer tuple, and the last one hands the full tuple to Implementation. The string
 * and Boolean overrides belong to this instance only, so they shape just the first argument.
 */
using System;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    /// <summary>
    /// Runtime implementation of built-in function <see cref="BuiltInFunction.Date">Date</see>.
    /// </summary>
    [FunctionMetadataAttribute(BuiltInFunction.Date)]
    public class RuntimeFunctionDate : CurryInt<Tuple<int, int, int>>, IRuntimeFunction
    {
        /// <summary>
        /// Declared before _arg2Visitor because static initializers run in text order; if the two
        /// were swapped, _arg2Visitor would capture a null next visitor.
        /// </summary>
        private static readonly ICurryingVisitor<Tuple<int, int, int>> _arg3Visitor =
            new CurryInt<Tuple<int, int, int>>(
                CurryArgument.Assign3Of3,
                CurryResult.InvalidValue,
                CurryVisitor.CalculatedReturn<Tuple<int, int, int>>(Implementation));

        private static readonly ICurryingVisitor<Tuple<int, int, int>> _arg2Visitor =
            new CurryInt<Tuple<int, int, int>>(
                CurryArgument.Assign2Of3,
                CurryResult.InvalidValue,
                _arg3Visitor);

        public RuntimeFunctionDate()
            : base(CurryArgument.Assign1Of3, CurryResult.InvalidValue, _arg2Visitor)
        {
        }

        public override CurryState<Tuple<int, int, int>> Visit(IRuntimeFunctionContext context, Tuple<int, int, int> state, string value)
        {
            int num;
            return int.TryParse(value, out num)
                ? Visit(context, state, num)
                : Visit(context, state, CalcValueError.InvalidValue);
        }

        public override CurryState<Tuple<int, int, int>> VisitSpecial(IRuntimeFunctionContext context, Tuple<int, int, int> state, VariantTypeCode specialType)
        {
            CurryState<Tuple<int, int, int>> state2;
            switch (specialType)
            {
                case VariantTypeCode.Boolean:
                    // A Boolean first argument sets the state to (2000, 1, 1) and continues at the
                    // second-argument visitor, so the year becomes 2000.
                    state2 = CurryState.Create(Tuple.Create(2000, 1, 1), _arg2Visitor);
                    break;
                default:
                    state2 = base.VisitSpecial(context, state, specialType);
                    break;
            }
            return state2;
        }

        private static Variant Implementation(IRuntimeFunctionContext context, Tuple<int, int, int> args)
        {
            int item = args.Item1;
            int item2 = args.Item2;
            int item3 = args.Item3;
            // Two-digit years are widened: 0 to 29 add 2000 (25 gives 2025) and 30 to 99 add 1900
            // (45 gives 1945). Any other year must lie in 1900 to 9999, so negatives and 100 to
            // 1899 give the invalid-number error.
            if (item >= 0 && item < 30)
            {
                item += 2000;
            }
            else if (item >= 30 && item < 100)
            {
                item += 1900;
            }
            else if (item < 1900 || item > 9999)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidNumber;
            }
            // Month and day are offsets from January 1, so out-of-range values roll over: month 14
            // lands in February of the next year, and day 0 gives the last day of the previous
            // month.
            var value = new DateTime(item, 1, 1);
            value = value.AddMonths(item2 - 1);
            value = value.AddDays(item3 - 1.0);
            return RuntimeValueProxy.Create(value.ToExcelSerialDate());
        }
    } // RuntimeFunctionDate (class)
} // Sollavo.Runtime.Calculation.Functions namespace
