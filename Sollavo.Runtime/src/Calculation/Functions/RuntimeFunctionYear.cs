#region usings
using System;
using System.Linq;
using Sollavo.Core;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
#endregion

namespace Sollavo.Runtime.Calculation.Functions
{
	/// <summary>
	/// Extract and return the year from the given date.
	/// </summary>
	[FunctionMetadata(69)]
	public class RuntimeFunctionYear : CurryDoubleUnary, IRuntimeFunction
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public RuntimeFunctionYear()
			: base(Implementation)
		{
		}

		/// <summary>
		/// Visits a text value. The value's content can be parsed and transformed if needed.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="state">The state.</param>
		/// <param name="value">The value.</param>
		/// <returns>The updated state.</returns>
		public override CurryState<double> Visit(IRuntimeFunctionContext context, double state, string value)
		{
			decimal decValue;
			// A numeric string is tried first, so "40000" is read as a serial number and never
			// reaches date parsing.
			if (decimal.TryParse(value, out decValue))
			{
				// Dispatch into the number case.
				return this.Visit(context, state, decValue);
			}
			
			// If the string value can be interpreted as date, then dispatch into the date case.
			DateTime dtValue;
			
			// Parsing uses the current culture, so the same text can give a different date, or
			// none, on another machine.
			if (DateTime.TryParse(value, out dtValue))
			{
				return this.Visit(context, state, dtValue);
			}
			
			// The value can not be interpreted as number at runtime.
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
		public override CurryState<double> Visit(IRuntimeFunctionContext context, double state, decimal value)
		{
			if (value < 0)
			{
				// A negative serial has no date here, so it is rejected before reaching the
				// implementation.
				return CurryState.InvalidNumber(state);
			}

			// If it's less than Jan 1st, 1901 then add 1 day (to Jan 1st, 1901) and 1 day (Spreadsheet Lotus 1-2-3 nvalid leap year).
			return base.Visit(context, state, (decimal.Compare(value, 366M) < 0) ? 2 : (double)value);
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
		public override CurryState<double> Visit(IRuntimeFunctionContext context, double state, int value)
		{
			// Mirrors the decimal overload so an int serial gives the same year as the equal
			// decimal.
			if (value < 0)
			{
				return CurryState.InvalidNumber(state);
			}

			// If it's less than Jan 1st, 1901 then add 1 day (to Jan 1st, 1901) and 1 day (Spreadsheet Lotus 1-2-3 nvalid leap year).
			return base.Visit(context, state, value < 366 ? 2d : value);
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
		public override CurryState<double> Visit(IRuntimeFunctionContext context, double state, DateTime value)
		{
			try {
				// ToOADate throws OverflowException for dates it cannot represent; that case
				// becomes an invalid value instead of escaping.
				double oleDate = value.ToOADate();
				// Goes through the double overload so the negative check and the below-366 mapping
				// also apply to dates.
				return this.Visit(context, state, oleDate); 
			} catch (OverflowException) {
				// the DateTime can not be represented as an OLE Automation date
				return CurryState.InvalidValue(state);
			}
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
		public override CurryState<double> VisitSpecial(IRuntimeFunctionContext context, double state, VariantTypeCode specialType)
		{
			switch(specialType)
			{
				// Empty and bit values are treated as serial 2, the same result as any serial
				// below 366.
				case VariantTypeCode.Empty:
				case VariantTypeCode.Boolean:
					return this.Visit(context, state, 2d);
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
		public override CurryState<double> Visit(IRuntimeFunctionContext context, double state, bool value)
		{
			// Both true and false map to serial 2, so a boolean never yields an error here.
			return this.Visit(context, state, 2d);
		}

		/// <summary>
		/// Visits the specified <paramref name="value"/>, as a <see cref="double"/>.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="state">The state.</param>
		/// <param name="value">The value.</param>
		/// <returns>
		/// the state object
		/// </returns>
		public override CurryState<double> Visit(IRuntimeFunctionContext context, double state, double value)
		{
			// Every numeric path ends here or in the decimal and int overloads, which share the
			// same rule: negative is invalid, below 366 becomes 2.
			if (value < 0)
			{
				return CurryState.InvalidNumber(state);
			}

			// If it's less than Jan 1st, 1901 then add 1 day (to Jan 1st, 1901) and 1 day (Spreadsheet Lotus 1-2-3 nvalid leap year).
			return base.Visit(context, state, value < 366 ? 2 : value);
		}

		private static double Implementation(double argdate)
		{
			try
			{
				// FromOADate throws ArgumentException outside its range, and the result then
				// becomes NaN rather than an exception.
				var dt = DateTime.FromOADate(argdate);
				return dt.Year;
			}
			catch (ArgumentException)
			{
				return double.NaN;
			}
		}
	}
}
