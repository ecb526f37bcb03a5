/*
 * Implements the percent operator as a one-argument numeric function that divides the value by
 * 100; for example, 25 gives 0.25.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;

namespace Sollavo.Runtime.Calculation.Functions
{
	[FunctionMetadata(1012)]
	public class RuntimeFunctionPercent : CurryDoubleUnary, IRuntimeFunction
	{
		public RuntimeFunctionPercent() : base(Implementation)
		{
		}
		private static double Implementation(double argArg)
		{
			return argArg / 100f;
		}
	}
}
