/*
 * Computes the smallest number in an array argument, either over the whole array or over one
 * chosen column. An empty first argument yields 0 straight away. Without a column argument, an
 * array that has rows and is not one-dimensional is rejected. With one, every item in that column
 * is scanned. The items are folded through MinVisitor, starting from double.MaxValue, and a result
 * still equal to that seed is reported as 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
	[FunctionMetadata( 408 )]
	public class RuntimeFunctionAmin : IRuntimeFunction
	{
		public Variant Call( IRuntimeFunctionContext context, FunctionArguments<Variant> arguments )
		{
			// Accepts the array alone, or the array followed by a column selector.
			if( arguments.NumArguments < 1 || arguments.NumArguments > 2 )
			{
				context.RecordErrorEvent( "wrong number of arguments to function AMIN" );
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			return this.Implementation( context, arguments );
		}

		public Variant Implementation( IRuntimeFunctionContext context, FunctionArguments<Variant> arguments )
		{
			bool isEmpty;
			var array = ResolveArrayOrEmptyVisitor.Resolve( context, arguments.PopArg(), out isEmpty );
			if( isEmpty ) return ( Variant ) 0;

			if( array == null )
			{
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			var column = 0;
			if( arguments.HasArgsRemaining )
			{
				column = ResolveColumnVisitor.Resolve( context, array, arguments.PopArg() );
				// A resolved column of 0 means the selector named no usable column, so it is
				// treated as invalid rather than as "no column given".
				if( column == 0 )
				{
					return RuntimeValueProxy.RuntimeErrorInvalidValue;
				}
			}

			IEnumerable<Variant> iterator;
			if( column == 0 )
			{
				// A two-dimensional range with zero rows passes this check and then yields
				// nothing, so the result falls back to 0.
				if( !array.Range.Is1D() && array.NumRows > 0 )
				{
					return RuntimeValueProxy.RuntimeErrorInvalidValue;
				}

				iterator = array.Items;
			}
			else
			{
				iterator = array.ItemsInRange( array.Range.ColumnAt( column ) );
			}

			// Example: items 3, an error and 1 fold as MaxValue to 3, stay 3, then become 1.
			var min = iterator.Aggregate( double.MaxValue, ( current, v ) => v.Accept( context, current, _minVisitor ) );
			// The seed surviving means no number lowered it, such as when every item is an error
			// or special value.
			if( min == double.MaxValue )
			{
				min = 0;
			}

			return RuntimeValueProxy.Create( min );
		}

		private static readonly MinVisitor _minVisitor = new MinVisitor();

		public class MinVisitor : RuntimeValueVisitorWithStateResolvedDouble<IRuntimeFunctionContext, double, double>
		{
			/// <summary>
			/// Special values and errors leave the running minimum untouched, so they never affect
			/// the result.
			/// </summary>
			public override double VisitSpecial( IRuntimeFunctionContext context, double state, VariantTypeCode specialType )
			{
				return state;
			}

			public override double Visit( IRuntimeFunctionContext context, double state, CalcValueError value )
			{
				return state;
			}

			public override double Visit( IRuntimeFunctionContext context, double state, double value )
			{
				if( value < state )
				{
					return value;
				}
				else
				{
					return state;
				}
			}
		}
	}
}
