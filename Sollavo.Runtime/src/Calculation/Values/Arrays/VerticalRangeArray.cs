using System;
using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
	/// <summary>
	/// Array of a range of numbers from top to bottom. Supports numCols.
	/// </summary>
	/// <remarks>
	/// Works like this:
	/// <code>
	/// 1 1 1 1
	/// 2 2 2 2
	/// 3 3 3 3 
	/// </code>
	/// </remarks>
	public class VerticalRangeArray : ProceduralArrayBase
	{
		private readonly int _start;
		private readonly int _step;

		/// <summary>
		/// Row count covers both ends inclusively in either direction: start 5, end 3 gives 3 rows
		/// holding 5, 4, 3.
		/// </summary>
		public VerticalRangeArray( int start, int end, int numCols ) : base( Math.Abs( start - end ) + 1, numCols )
		{
			_start = start;
			_step = ( end - start ) >= 0 ? 1 : -1;
		}

		protected override Variant GenerateValue( MatrixPos pos )
		{
			// Every column of a row gets the same value; the value depends only on the 1-based
			// row.
			return RuntimeValueProxy.Create( _start + (pos.Row - 1) * _step );
		}

	}
}
