using Sollavo.Core;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Structure.Forms;
using System;
using System.Linq;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;

namespace Sollavo.Runtime.Calculation.Functions
{
	/// <summary>
	/// Extract and return the day of the week from the given date.
	/// </summary>
	[FunctionMetadata(70)]
	public class RuntimeFunctionWeekday : CurryDoubleUnary, IRuntimeFunction
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public RuntimeFunctionWeekday()
			: base(Implementation)
		{
		}

		/// <summary>
		/// Visits the specified <paramref name="value"/>, as a string.
		/// </summary>
		/// <param name="context">The runtime function context.</param>
		/// <param name="state">The state.</param>
		/// <param name="value">The value.</param>
		/// <returns>
		/// the state object
		/// </returns>
		public override CurryState<double> Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, double state, string value)
		{
			decimal value1;
			// Only numeric strings are accepted; unlike YEAR, date text is not parsed here and
			// gives an invalid value.
			if (decimal.TryParse(value, out value1))
			{
				return this.Visit(context, state, value1);
			}

			return CurryState.InvalidValue(state);
		}
		
		/// <summary>
		/// Visits the specified <paramref name="value"/>, as a <see cref="decimal"/>.
		/// </summary>
		/// <param name="context">The runtime function context.</param>
		/// <param name="state">The state.</param>
		/// <param name="value">The value.</param>
		/// <returns>
		/// the state object
		/// </returns>
		public override CurryState<double> Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, double state, decimal value)
		{
			// Zero and negative serials are both invalid, so only strictly positive values reach
			// the implementation.
			if (value < 0)
			{
				return CurryState.InvalidNumber(state);
			}

			if (value > 0)
			{
				// The serial is cast to double and passed on unchanged, with none of the below-366
				// mapping that YEAR applies.
				return base.Visit(context, state, (double)value);
			}

			return CurryState.InvalidNumber(state);
		}

		/// <summary>
		/// Visits the specified <paramref name="value"/>, as an <see cref="int"/>.
		/// </summary>
		/// <param name="context">The runtime function context.</param>
		/// <param name="state">The state.</param>
		/// <param name="value">The value.</param>
		/// <returns>
		/// the state object
		/// </returns>
		public override CurryState<double> Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, double state, int value)
		{
			// Same rule as the decimal overload: only a positive int is accepted.
			if (value < 0)
			{
				return CurryState.InvalidNumber(state);
			}

			if (value > 0)
			{
				return base.Visit(context, state, (double)value);
			}

			return CurryState.InvalidNumber(state);
		}

		/// <summary>
		/// Visits the specified <paramref name="value"/>, as a <see cref="DateTime"/>.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="state">The state.</param>
		/// <param name="value">The value.</param>
		/// <returns>
		/// the state object
		/// </returns>
		public override CurryState<double> Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, double state, DateTime value)
		{
			// The date is converted to its serial without an overflow guard, unlike YEAR.
			return base.Visit(context, state, value.ToOADate());
		}

		/// <summary>
		/// Visits a special value that has no internal structure, and the value is specified by a parameter.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="state">The state.</param>
		/// <param name="specialType">Type of the special.</param>
		/// <returns>
		/// The updated state.
		/// </returns>
		public override CurryState<double> VisitSpecial(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, double state, VariantTypeCode specialType)
		{
			switch (specialType)
			{
				// Empty and bit values count as serial zero, which is invalid for this function.
				case VariantTypeCode.Empty:
				case VariantTypeCode.Boolean:
					return CurryState.InvalidNumber(state);
				default:
					return base.VisitSpecial(context, state, specialType);
			}
		}

		/// <summary>
		/// Visits the specified <paramref name="value"/>, as a <see cref="bool"/>.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="state">The state.</param>
		/// <param name="value">The value.</param>
		/// <returns>
		/// the state object
		/// </returns>
		public override CurryState<double> Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, double state, bool value)
		{
			// False is treated like zero and rejected; true is treated as serial 1.
			if (!value)
			{
				return CurryState.InvalidNumber(state);
			}

			return this.Visit(context, state, 1.0);
		}

        private static double Implementation(double argdate)
        {
            try {
                DateTime dt = DateTime.FromOADate(argdate);
                // DayOfWeek counts from Sunday as 0, so adding 1 gives Sunday 1 up to Saturday 7.
                return (int)dt.DayOfWeek + 1;
            }
            catch (ArgumentException ) {
                return Double.NaN;
            }
        }
	}
}
