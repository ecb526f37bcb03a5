/*
 * Returns its single argument as the result, but only during elementwise array evaluation. In that
 * mode an error element becomes Empty and any other element passes through unchanged. Outside that
 * mode the invalid-value error is returned.
 */
using System;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
	[FunctionMetadata( 503 )]
	public class RuntimeFunctionAne : CurryVariantSupportElementwiseArray<Core.Values.Variant>, IRuntimeFunction
	{
		public RuntimeFunctionAne()
			: base( CurryArgument.Assign, CurryResult.InvalidValue, CurryVisitor.CalculatedReturn<Core.Values.Variant>( CalculateResult ) )
		{
		}

		private static Core.Values.Variant CalculateResult( IRuntimeFunctionContext context, Core.Values.Variant arg )
		{
			if( context.InElementwiseArrayEvaluation )
			{
				if( arg.IsError() )
				{
					return RuntimeValueProxy.Empty;
				}

				return arg;
			}
			else
			{
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}
		}
	}
}
