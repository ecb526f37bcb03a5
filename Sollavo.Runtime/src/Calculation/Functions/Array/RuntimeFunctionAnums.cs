/*
 * Requires exactly one argument. Any other count records an error event and returns the
 * invalid-value error. The result then comes from RuntimeValueProxy.HandleNotImplemented.
 */
using System;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
	[FunctionMetadata( 461 )]
	public class RuntimeFunctionAnums : IRuntimeFunction
	{
		public Variant Call( IRuntimeFunctionContext context, FunctionArguments<Variant> arguments )
		{
			if( arguments.NumArguments != 1 )
			{
				context.RecordErrorEvent( "wrong number of arguments to function ANUMS" );
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			return this.Implementation( context, arguments.Arg0 );
		}

		public Variant Implementation( IRuntimeFunctionContext context, Variant Array )
		{
			return RuntimeValueProxy.HandleNotImplemented( "ANUMS not implemented" );
		}
	}
}
