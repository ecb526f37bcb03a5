/*
 * Extracts the month number from a date serial. The overrides filter inputs before the base unary
 * visitor hands them to Implementation.
 */
using System;
using Sollavo.Core;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;

namespace Sollavo.Runtime.Calculation.Functions
{
    /// <summary>
    /// Runtime implementation of built-in function <see cref="BuiltInFunction.Month">Month</see>.
    /// </summary>
    /// <remarks>
    /// Runtime input values are OADate values represented as standard precision binary floating point.
    /// </remarks>
    [FunctionMetadataAttribute(BuiltInFunction.Month)]
    public class RuntimeFunctionMonth : CurryDoubleUnary, IRuntimeFunction
    {
        public override CurryState<double> Visit(IRuntimeFunctionContext context, double state, bool value)
        {
            // A Boolean is treated as serial 2.0 and still goes through the non-negative check;
            // Implementation then maps it to month 1.
            return Visit(context, state, 2.0);
        }

        public override CurryState<double> Visit(IRuntimeFunctionContext context, double state, double value)
        {
            // Negative serials stop here with the invalid-number state and never reach
            // Implementation.
            return value >= 0.0
                ? base.Visit(context, state, value)
                : CurryState.InvalidNumber<double>(state);
        }

        public RuntimeFunctionMonth()
            : base(Implementation)
        {
        }

        private static double Implementation(double argdate)
        {
            // Zero is answered with 1 directly, where DateTime.FromOADate(0) would give month 12.
            if (SollavoMath.ApproximatelyZero(argdate))
            {
                return 1.0;
            }

            try
            {
                // FromOADate throws ArgumentException for values beyond the DateTime range, which
                // becomes NaN. For example, 45.0 falls in the second month and yields 2.
                var result = DateTime.FromOADate(argdate);
                return result.Month;
            }
            catch (ArgumentException)
            {
            }

            return double.NaN;
        }
    } // RuntimeFunctionMonth (class)
}   // namespace
