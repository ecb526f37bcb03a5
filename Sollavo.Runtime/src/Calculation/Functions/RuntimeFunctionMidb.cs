/*
 * Registers a second function id that reuses the inherited substring behaviour unchanged.
 */
using System;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Calculation.FunctionSupport;

namespace Sollavo.Runtime.Calculation.Functions
{
	[FunctionMetadata(210)]
	public class RuntimeFunctionMidb : RuntimeFunctionMid, IRuntimeFunction
	{
	}
}
