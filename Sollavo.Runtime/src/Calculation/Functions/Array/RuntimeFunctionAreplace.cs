/*
 * Builds a view of an array in which values meeting a criterion are replaced. The arguments are
 * the array, a column selector that may cover all columns, a criterion and a replacement value. An
 * optional omit value may follow. Either value may itself resolve to an array, and then it must
 * have the same number of rows as the source. A 10-row source with a 9-row replacement is
 * rejected. The work of applying the criterion belongs to the ArrayReplaceWithCriteria view that
 * is returned.
 */
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
	[FunctionMetadata( 504 )]
	public class RuntimeFunctionAreplace : IRuntimeFunction
	{
		public Variant Call( IRuntimeFunctionContext context, FunctionArguments<Variant> arguments )
		{
			if( arguments.NumArguments < 4 || arguments.NumArguments > 29 )
			{
				context.RecordErrorEvent( "wrong number of arguments to function AREPLACE" );
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			return this.Implementation( context, arguments );
		}

		public Variant Implementation( IRuntimeFunctionContext context, FunctionArguments<Variant> arguments )
		{
			var array = ResolveArrayVisitor.Resolve( context, arguments.PopArg() );
			if( array == null )
			{
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			// A result of 0 means the selector could not be resolved.
			var column = ResolveColumnVisitor.ResolveAllowAllColumns( context, array, arguments.PopArg() );
			if( column == 0 )
			{
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			var criterion = ResolveCriterionVisitor.Resolve( context, arguments.PopArg() );
			var replaceValue = ResolveValueVisitor.Resolve( context, arguments.PopArg(), false );
			// Resolving the replacement as an array decides whether it supplies one value per row
			// or a single value.
			var replaceValueArray = ResolveArrayVisitor.Resolve( context, replaceValue );
			if( replaceValueArray != null && replaceValueArray.NumRows != array.NumRows )
			{
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			IValueArray retVal;
			// The omit value is optional. When it is present, the constructor overload that also
			// takes it and its array form is used.
			if( arguments.HasArgsRemaining )
			{
				var omitValue = ResolveValueVisitor.Resolve( context, arguments.PopArg(), false );
				var omitValueArray = ResolveArrayVisitor.Resolve( context, omitValue );
				if( omitValueArray != null && omitValueArray.NumRows != array.NumRows )
				{
					return RuntimeValueProxy.RuntimeErrorInvalidValue;
				}

				retVal = new ArrayReplaceWithCriteria( array, context, column, criterion, replaceValue, omitValue, replaceValueArray, omitValueArray );
			}
			else
			{
				retVal = new ArrayReplaceWithCriteria( array, context, column, criterion, replaceValue, replaceValueArray );
			}

			return RuntimeValueProxy.Proxy.CreateValue( retVal );
		}
	}
}
