/*
 * ISARRAY answers true when its argument is an IValueArray or an ICellDataArray. Every other kind
 * of argument is handled by the CurryTrueFalseTest base class.
 */
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values.Arrays;
using System;
using static Sollavo.Core.FunctionId;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
	[FunctionMetadata(ISARRAY)]
	public class RuntimeFunctionIsarray 
		: CurryTrueFalseTest, IRuntimeFunction
	{
		public override CurryState<bool> Visit(
			IRuntimeFunctionContext context,
			bool state,
			IValueArray value)
		{
			return TrueValue;
		}
		public override CurryState<bool> Visit(
			IRuntimeFunctionContext context,
			bool state,
			ICellDataArray value)
		{
			return TrueValue;
		}
	}
}
