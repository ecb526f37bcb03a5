/*
 * Implements DOLLAR with a single-step visitor: DollarImpl turns a double argument into the string
 * state, and SimpleReturn returns that string as the result.
 */
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
	//Parer DOLLAR((Number), (Format As Number = 2))
	[FunctionMetadata(13)]
	public partial class RuntimeFunctionDollar : CurryDouble<string>, IRuntimeFunction
	{
		public RuntimeFunctionDollar()
			: base(DollarImpl, CurryResult.InvalidValue, CurryVisitor<string>.SimpleReturn)
		{
		}
	}
}
