/*
 * Computes PMT by passing the arguments through a chain of currying visitors that fill a five-slot
 * tuple in order (double, int, double, double, int). The class itself is the first link and takes
 * argument one as a double. Each static field below is a later link that assigns one slot and
 * points to the next, and the links for slots four and five are given CalculatePayment.
 */
using Sollavo.Core;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using System;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(59)]
    public class RuntimeFunctionPmt : CurryDouble<Tuple<double, int, double, double, int>>, IRuntimeFunction
    {
        public RuntimeFunctionPmt() : base(CurryArgument.Assign1Of5, CurryResult.InvalidValue<Tuple<double, int, double, double, int>>, _arg2Visitor)
        {
        }

        /// <summary>
        /// Maps the tuple slots onto the finance helper's parameters and turns a failed Result into
        /// the invalid-number error instead of a value.
        /// </summary>
        private static Variant CalculatePayment(IRuntimeFunctionContext context, Tuple<double, int, double, double, int> state)
        {
            double rate = state.Item1;
            int nper = state.Item2;
            double pv = state.Item3;
            double fv = state.Item4;
            // Any nonzero int becomes period 1, so 2 or -1 act like 1, and only 0 gives period 0.
            ExcelFinanceHelpers.PaymentPeriod type = (ExcelFinanceHelpers.PaymentPeriod)(state.Item5 == 0 ? 0 : 1);

            Result<double> result = ExcelFinanceHelpers.Pmt(rate, nper, pv, fv, type);

            if (!result.IsSuccess)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidNumber;
            }

            return RuntimeValueProxy.Create(result.Value);
        }

        /// <summary>
        /// Declared first because static fields initialize in textual order, so each visitor must
        /// exist before an earlier link captures it; otherwise the chain would hold null.
        /// </summary>
        private static readonly ICurryingVisitor<Tuple<double, int, double, double, int>> _arg5Visitor =
           new CurryInt<Tuple<double, int, double, double, int>>(CurryArgument.Assign5Of5, CalculatePayment, CurryVisitor<Tuple<double, int, double, double, int>>.SimpleReturn);

        private static readonly ICurryingVisitor<Tuple<double, int, double, double, int>> _arg4Visitor =
            new CurryDouble<Tuple<double, int, double, double, int>>(CurryArgument.Assign4Of5, CalculatePayment, _arg5Visitor);

        private static readonly ICurryingVisitor<Tuple<double, int, double, double, int>> _arg3Visitor =
            new CurryDouble<Tuple<double, int, double, double, int>>(CurryArgument.Assign3Of5, CurryResult.InvalidValue<Tuple<double, int, double, double, int>>, _arg4Visitor);

        private static readonly ICurryingVisitor<Tuple<double, int, double, double, int>> _arg2Visitor =
            new CurryInt<Tuple<double, int, double, double, int>>(CurryArgument.Assign2Of5, CurryResult.InvalidValue<Tuple<double, int, double, double, int>>, _arg3Visitor);
    }
}
