/*
 * Accepts four to seven arguments. Any other count records an error event and returns the
 * invalid-value error. A valid call is passed whole to Implementation, which returns the result of
 * RuntimeValueProxy.HandleNotImplemented.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
	[FunctionMetadata( 534 )]
	public class RuntimeFunctionArelate : IRuntimeFunction
	{
		public Variant Call( IRuntimeFunctionContext context, FunctionArguments<Variant> arguments )
		{
			if( arguments.NumArguments < 4 || arguments.NumArguments > 7 )
			{
				context.RecordErrorEvent( "wrong number of arguments to function ARELATE" );
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			return this.Implementation( context, arguments );
		}

		public Variant Implementation( IRuntimeFunctionContext context, FunctionArguments<Variant> arguments )
		{
			return RuntimeValueProxy.HandleNotImplemented( "ARELATE not implemented" );
		}
	}
}
