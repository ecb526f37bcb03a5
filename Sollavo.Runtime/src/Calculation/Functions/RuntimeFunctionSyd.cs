/*
 * Computes SYD for one period. A chain of currying visitors, starting with the class itself,
 * collects four double arguments into a tuple, and the last link passes the full tuple to
 * CalculateValue.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using System;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(143)]
    public class RuntimeFunctionSyd : CurryDouble<Tuple<double, double, double, double>>, IRuntimeFunction
    {
        public RuntimeFunctionSyd() : base(CurryArgument.Assign1Of4, CurryResult.InvalidValue<Tuple<double, double, double, double>>, _arg2Visitor)
        {
        }

        private static Variant CalculateValue(IRuntimeFunctionContext context, Tuple<double, double, double, double> state)
        {
            double cost = state.Item1;
            double salvage = state.Item2;
            double life = state.Item3;
            double per = state.Item4;

            // Rejects a period outside 0 < per <= life and a negative salvage; requiring life > 0
            // also keeps the divisor below nonzero. Cost is not checked.
            if (per <= 0 || life <= 0 || per > life || salvage < 0)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidNumber;
            }

            // Example: cost 30000, salvage 7500, life 10 and per 1 give 22500 * 10 / 55, about
            // 4090.91; per 10 gives 22500 * 1 / 55, about 409.09.
            return RuntimeValueProxy.Create((cost - salvage) * (life - per + 1) / (life * (life + 1) / 2));
        }

        /// <summary>
        /// Declared last-link first because static initializers run in textual order, and each
        /// visitor must exist before the field that captures it.
        /// </summary>
        private static readonly ICurryingVisitor<Tuple<double, double, double, double>> _arg4Visitor =
            new CurryDouble<Tuple<double, double, double, double>>(CurryArgument.Assign4Of4, CurryResult.InvalidValue<Tuple<double, double, double, double>>, CurryVisitor.CalculatedReturn<Tuple<double, double, double, double>>(CalculateValue));

        private static readonly ICurryingVisitor<Tuple<double, double, double, double>> _arg3Visitor =
            new CurryDouble<Tuple<double, double, double, double>>(CurryArgument.Assign3Of4, CurryResult.InvalidValue<Tuple<double, double, double, double>>, _arg4Visitor);

        private static readonly ICurryingVisitor<Tuple<double, double, double, double>> _arg2Visitor =
            new CurryDouble<Tuple<double, double, double, double>>(CurryArgument.Assign2Of4, CurryResult.InvalidValue<Tuple<double, double, double, double>>, _arg3Visitor);
    }
}
