/*
 * Registers a second function id that behaves exactly like the inherited length function and adds
 * no members.
 */
using System;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Calculation.FunctionSupport;

namespace Sollavo.Runtime.Calculation.Functions
{
	[FunctionMetadata(211)]
	public class RuntimeFunctionLenb : RuntimeFunctionLen, IRuntimeFunction
	{
	}
}
