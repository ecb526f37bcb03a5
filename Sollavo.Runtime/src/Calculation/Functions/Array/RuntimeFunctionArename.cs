/*
 * Renames columns of an array by returning a view over it with a new list of names. The array
 * comes first and an empty array gives StickyEmpty. After it comes any number of column-and-name
 * pairs, each applied in turn to a copy of the existing names. A pair with an unresolvable column
 * or name, or a trailing unpaired argument, returns the invalid-value error.
 */
using System.Linq;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
	[FunctionMetadata( 472 )]
	public class RuntimeFunctionArename : IRuntimeFunction
	{
		public Variant Call( IRuntimeFunctionContext context, FunctionArguments<Variant> arguments )
		{
			// The array plus at least one column-and-name pair.
			if( arguments.NumArguments < 3 || arguments.NumArguments > 29 )
			{
				context.RecordErrorEvent( "wrong number of arguments to function ARENAME" );
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			return this.Implementation( context, arguments );
		}

		public Variant Implementation( IRuntimeFunctionContext context, FunctionArguments<Variant> arguments )
		{
			bool isEmpty;
			var arrayValue = ResolveArrayOrEmptyVisitor.Resolve( context, arguments.PopArg(), out isEmpty );
			if( isEmpty )
			{
				return RuntimeValueProxy.StickyEmpty;
			}

			if( arrayValue == null )
			{
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			var names = arrayValue.ColumnNames.ToList();

			// Pairs are consumed while two or more arguments remain. A single leftover is caught
			// after the loop.
			while( arguments.NumArguments >= 2 )
			{
				var column = ResolveColumnVisitor.Resolve( context, arrayValue, arguments.PopArg() );
				if( column == 0 )
				{
					return RuntimeValueProxy.RuntimeErrorInvalidValue;
				}

				var name = ValueResolver.ResolveText( context, arguments.PopArg() );
				if( name == null )
				{
					return RuntimeValueProxy.RuntimeErrorInvalidValue;
				}

				// Columns are 1-based, so column 2 writes names[1]. A later pair naming the same
				// column overwrites an earlier one.
				names[column - 1] = name;
			}

			if( arguments.HasArgsRemaining )
			{
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			// The view is built over the original array with the edited name list rather than a
			// copy of the data.
			IValueArray renamed = new ArrayRenameColumnView( arrayValue, names );
			return RuntimeValueProxy.Proxy.CreateValue( renamed );
		}
	}
}
