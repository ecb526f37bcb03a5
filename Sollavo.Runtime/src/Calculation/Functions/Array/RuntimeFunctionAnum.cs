/*
 * Looks up a number in an array's auto-number column and returns the 1-based row where it appears.
 * The array is curried first and the integer second. Both ways the integer can arrive lead to
 * ReturnResult. That method fails on arrays without an auto-number column and returns 0 when there
 * are no rows or no match.
 */
using System;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
	[FunctionMetadata( 463 )]
	public class RuntimeFunctionAnum : CurryArray<Tuple<IValueArray, int>>, IRuntimeFunction
	{
		public RuntimeFunctionAnum()
			: base( CurryArgument.Assign1Of2, CurryResult.InvalidValue, Arg2Visitor )
		{
		}

		private static Variant ReturnResult( IRuntimeFunctionContext context, Tuple<IValueArray, int> state )
		{
			IValueArray array = state.Item1;

			if( !array.HasAutoNumberColumn )
			{
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			var rows = array.NumRows;
			if( rows < 1 )
			{
				return RuntimeValueProxy.Create( 0 );
			}

			var column = array.AutoNumberColumn;

			var proxy = RuntimeValueProxy.Proxy;
			var target = state.Item2;

			// Rows are scanned from 1 upward and the first match wins. For example, column values
			// 5, 7, 9 and target 7 give 2.
			for( var row = 1; row <= rows; row++ )
			{
				var v = array.GetItem( row, column, false );
				// Missing or non-numeric cells are skipped instead of failing the lookup.
				if( v != null && v.IsNumeric && v.AsDouble == target )
				{
					return proxy.CreateValue( row );
				}
			}

			return RuntimeValueProxy.Create( 0 );
		}

		private static readonly ICurryingVisitor<Tuple<IValueArray, int>> Arg2Visitor
			= new CurryIntSpecial<Tuple<IValueArray, int>>( CurryArgument.Assign2Of2, ReturnResult, CurryVisitor<Tuple<IValueArray, int>>.CalculatedReturn( ReturnResult ) );
	}
}
