/*
 * Formats a number as text with a fixed count of decimals, optionally without group separators.
 * The constructor chains curry stages that read a double, then an int, then a bool, and picks the
 * result builder by how many of them were supplied.
 */
using System;
using System.Linq;

using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
	[FunctionMetadata(14)]
	public class RuntimeFunctionFixed : CurryDouble<double, int, bool>, IRuntimeFunction
	{
		/// <summary>
		/// One argument uses 2 decimals with separators; two use the given decimals with
		/// separators; three let the bool turn separators off.
		/// </summary>
		public RuntimeFunctionFixed() : base(CurryArgument.Assign1Of3<double, int, bool>, CurryResult.InvalidValue<Tuple<double, int, bool>>,
												new CurryInt<double, int, bool>( CurryArgument.Assign2Of3<double, int, bool>, UnaryResult, 
												new CurryBool<double, int, bool>( CurryArgument.Assign3Of3<double, int, bool>, BinaryResult, CurryVisitor<Tuple<double, int, bool>>.CalculatedReturn( TernaryResult ) ) ) ) { }

		private static string AsFixed(double value, int decimals, bool noCommas)
		{
			// Negative decimals round to the left of the point, away from zero: 1234.5 with -2
			// gives shift 100, 12.345 rounds to 12, and the result is 1200, shown as 1,200.
			if (decimals < 0)
			{
				var shift = Math.Pow( 10, -decimals );
				value = Math.Round( value / shift, 0, MidpointRounding.AwayFromZero ) * shift;
				return value.ToString( noCommas ? "0" : "#,##0" );
			}
			else
			{
				var fmt = new System.Text.StringBuilder();
				fmt.Append( noCommas ? "0." : "#,##0." );
				// Appends one zero per decimal, so 2 gives the format #,##0.00, or 0.00 without
				// separators.
				while (decimals > 0)
				{
					fmt.Append( '0' ); decimals--;
				}
				var format = fmt.ToString();
				return value.ToString( format );
			}
		}

		private static Variant TernaryResult( IRuntimeFunctionContext context, Tuple<double, int, bool> state )
		{
			return RuntimeValueProxy.Proxy.CreateValue( AsFixed( state.Item1, state.Item2, state.Item3 ) );
		}

		private static Variant BinaryResult(IRuntimeFunctionContext context, Tuple<double, int, bool> state)
		{
			return RuntimeValueProxy.Proxy.CreateValue(AsFixed(state.Item1, state.Item2, false));
		}

		private static Variant UnaryResult(IRuntimeFunctionContext context, Tuple<double, int, bool> state)
		{
			return RuntimeValueProxy.Proxy.CreateValue(AsFixed(state.Item1, 2, false));
		}
	}
}
