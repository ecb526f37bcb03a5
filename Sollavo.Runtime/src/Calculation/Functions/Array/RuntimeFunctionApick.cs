/*
 * Picks one element from a one-row or one-column array by position. It can then use that element
 * as a position into a second array. Arguments are curried as index, index array and an optional
 * output array. The two-argument form runs the three-argument path with a null output array.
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
	[FunctionMetadata( 386 )]
	public class RuntimeFunctionApick : CurryIntSpecial< Tuple< int, IValueArray, IValueArray > >, IRuntimeFunction
	{
		public RuntimeFunctionApick()
			: base(
				CurryArgument.Assign1Of3,
				CurryResult.InvalidValue,
				Arg2Visitor
			)
		{
		}

		private static Variant TwoArgResult( IRuntimeFunctionContext context, Tuple< int, IValueArray, IValueArray > state )
		{
			return ThreeArgResult( context, Tuple.Create( state.Item1, state.Item2, ( IValueArray ) null ) );
		}

		private static Variant ThreeArgResult( IRuntimeFunctionContext context, Tuple< int, IValueArray, IValueArray > state )
		{
			var index = state.Item1;
			var indexArray = state.Item2;
			var outputArray = state.Item3;

			var indexValue = GetValueAtIndex( indexArray, index );
			if( outputArray != null )
			{
				// The first pick must convert to an Int32 to serve as the position in the output
				// array. Example: index 2 into {10, 2, 30} gives 2, which then selects "b" from
				// {"a", "b", "c"}.
				var outputIndex = RuntimeValueProxy.TryGetInt32( indexValue );
				if( !outputIndex.IsSuccess )
				{
					return RuntimeValueProxy.RuntimeErrorInvalidValue;
				}

				// If the output array is a single row while the index array is not, or a single
				// column while the index array is not, the second lookup reads from the index
				// array instead.
				if( outputArray.NumRows == 1 && indexArray.NumRows != 1 || outputArray.NumCols == 1 && indexArray.NumCols != 1 )
				{
					outputArray = indexArray;
				}

				indexValue = GetValueAtIndex( outputArray, outputIndex.Value );
			}

			return indexValue;
		}

		private static Variant GetValueAtIndex( IValueArray array, int index )
		{
			var numRows = array.NumRows;
			var numCols = array.NumCols;
			// Only non-empty vectors are accepted; a grid with several rows and several columns is
			// rejected.
			if( numRows == 0 || numCols == 0 || numRows > 1 && numCols > 1 )
			{
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			if( numRows > 1 )
			{
				if( index < 0 )
				{
					// Negative positions count back from the end: with 5 rows, index -1 becomes 4.
					// Anything still outside 1 through 5 is rejected.
					index = numRows + index;
				}

				if( index < 1 || index > numRows )
				{
					return RuntimeValueProxy.RuntimeErrorInvalidValue;
				}

				return array.GetItem( index, 1 );
			}
			else
			{
				if( index < 0 )
				{
					index = numCols + index;
				}

				if( index < 1 || index > numCols )
				{
					return RuntimeValueProxy.RuntimeErrorInvalidValue;
				}

				return array.GetItem( 1, index );
			}
		}

		/// <summary>
		/// Declared before Arg2Visitor because static readonly initializers run in textual order.
		/// Arg2Visitor captures this field, so swapping the two would hand it null.
		/// </summary>
		private static readonly ICurryingVisitor< Tuple< int, IValueArray, IValueArray > > Arg3Visitor
			= new CurryArray< Tuple< int, IValueArray, IValueArray > >(
				CurryArgument.Assign3Of3, ThreeArgResult, CurryVisitor.CalculatedReturn< Tuple< int, IValueArray, IValueArray > >( ThreeArgResult )
			);

		private static readonly ICurryingVisitor< Tuple< int, IValueArray, IValueArray > > Arg2Visitor
			= new CurryArray< Tuple< int, IValueArray, IValueArray > >(
				CurryArgument.Assign2Of3, TwoArgResult, Arg3Visitor
			);
	}
}
