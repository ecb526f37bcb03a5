/*
 * Registers the same search behaviour under its own metadata number by inheriting the whole SEARCH
 * chain.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
	[FunctionMetadata(206)]
	public class RuntimeFunctionSearchb : RuntimeFunctionSearch, IRuntimeFunction
	{
		// Currently implemented as SEARCH.
	}
}
