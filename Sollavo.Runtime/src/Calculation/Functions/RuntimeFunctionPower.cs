/*
 * Raises the left number to the right power through a two-argument numeric curry base.
 */
using System;

using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
	[FunctionMetadata(1011)]
	public class RuntimeFunctionPower : CurryDoubleBinarySpecial, IRuntimeFunction
	{
		public RuntimeFunctionPower() : base( Implementation )
		{
		}
		private static double Implementation(double argLeft, double argRight)
		{
			double retval = Math.Pow( argLeft, argRight );
			// Infinite results become NaN; for example, 10 to the 400 overflows to infinity and is
			// returned as NaN.
			if (double.IsInfinity( retval ))
				return double.NaN;
			return retval;
		}
	}
}
