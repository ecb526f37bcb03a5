/*
 * Rounds a number up to a multiple of a significance through a two-stage curried pipeline. The
 * base CurryDouble is built with CurryArgument.Assign1Of2 and continues into _arg2Visitor, which
 * uses Assign2Of2 and ends in CurryVisitor.CalculatedReturn over Implementation, so Implementation
 * receives both doubles as one tuple. Both stages use CurryResult.InvalidValue.
 */
using System;
using Sollavo.Core;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(288)]
    public class RuntimeFunctionCeiling : CurryDouble<Tuple<double, double>>, IRuntimeFunction
    {
		/// <summary>
		/// Static and readonly, so one second-stage visitor is shared by every
		/// RuntimeFunctionCeiling instance.
		/// </summary>
		private static readonly ICurryingVisitor<Tuple<double, double>> _arg2Visitor =
			new CurryDouble<Tuple<double, double>>(CurryArgument.Assign2Of2,
				CurryResult.InvalidValue,
				CurryVisitor.CalculatedReturn<Tuple<double, double>>(Implementation));

		public RuntimeFunctionCeiling() : base(CurryArgument.Assign1Of2, CurryResult.InvalidValue, _arg2Visitor) { }

        private static Variant Implementation(IRuntimeFunctionContext context, Tuple<double, double> state)
        {
            var number = state.Item1;
            var significant = state.Item2;

            // A number or significance that SollavoMath.ApproximatelyZero treats as zero returns 0
            // before the sign check.
            if (SollavoMath.ApproximatelyZero(number) || SollavoMath.ApproximatelyZero(significant))
                return RuntimeValueProxy.Proxy.CreateValue(0d);
            // Opposite signs, e.g. (-2.5, 1), return an invalid-number error; matching signs go on
            // to ExcelMathHelpers.Ceiling.
            if ((number < 0 && significant > 0) || (significant < 0 && number > 0))
                return RuntimeValueProxy.RuntimeErrorInvalidNumber;
            return Variant.Create(ExcelMathHelpers.Ceiling(number, significant));
        }
    }
}
