/*
 * Implements CODE by returning the numeric value of the first UTF-16 code unit of its resolved
 * text argument, so "Abc" gives 65.
 */
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
	//Parer CODE((Text As Text To Code))
	[FunctionMetadata(121)]
	public class RuntimeFunctionCode : CurryingVisitorResolvedText<int>, IRuntimeFunction
	{

		public override CurryState<int> Visit(IRuntimeFunctionContext context, int state, string value)
		{
			// Null or empty text has no first character and yields the invalid-value state.
			if (string.IsNullOrEmpty(value))
			{
				return CurryState.InvalidValue(default(int));
			}

			return CurryState.SimpleReturn((int)value[0]);
		}
	}
}
