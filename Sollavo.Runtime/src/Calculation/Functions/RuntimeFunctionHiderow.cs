using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Core;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;

namespace Sollavo.Runtime.Calculation.Functions
{
	/// <summary>
	///  Will allow the user to hide a row dynamically based on the logical expression evaluated, will return 1 if hidden.
	/// </summary>
	[FunctionMetadata(350)]
	public class RuntimeFunctionHiderow : CurryingVisitorResolvedBool<Variant>, IRuntimeFunction
	{
		/// <summary>
		/// Visitor method to process a Bool value in Hiderow in runtime to return a 1.
		/// </summary>
		/// <param name="context">Runtime function context.</param>
		/// <param name="state">the var with the state.</param>
		/// <param name="value">the actual value.</param>
		/// <returns>
		/// The result as a <c>Variant</c>.
		/// </returns>
		public override CurryState<Variant> Visit(IRuntimeFunctionContext context, Variant state, bool value)
		{
			// The boolean is returned as the result unchanged; true means the row is hidden.
			return CurryState.Create(RuntimeValueProxy.Create(value), this); 
		}

		/// <summary>
		/// Visitor method to process a string value in Hiderow in runtime to return a two variants result.
		/// </summary>
		/// <param name="context">Runtime function context.</param>
		/// <param name="state">the var with the state.</param>
		/// <param name="value">the actual value.</param>
		/// <returns>
		/// The result as a <c>Variant</c>.
		/// </returns>
		public override CurryState<Variant> Visit(IRuntimeFunctionContext context, Variant state, string value)
		{
			decimal decValue;
			// A numeric string counts as true when nonzero and false when zero, matching the numeric
			// overloads.
			if (decimal.TryParse(value, out decValue))
			{
				return CurryState.Create(RuntimeValueProxy.Create(decValue != 0), this);
			}
			// Non-numeric text gives an invalid value in place of a boolean.
			return CurryState.Create(RuntimeValueProxy.RuntimeErrorInvalidValue, this);
		}

		/// <summary>
		/// Visitor method to process a double value in Hiderow in runtime to return a two variants result.
		/// </summary>
		/// <param name="context">Runtime function context.</param>
		/// <param name="state">the var with the state.</param>
		/// <param name="value">the actual value.</param>
		/// <returns>
		/// The result as a <c>Variant</c>.
		/// </returns>
		public override CurryState<Variant> Visit(IRuntimeFunctionContext context, Variant state, double value)
		{
			// Any nonzero number, including NaN, counts as true; only exact zero gives false.
			return value != 0 ? CurryState.Create(RuntimeValueProxy.Create(true), this) : CurryState.Create(RuntimeValueProxy.Create(false), this);
		}

		/// <summary>
		/// Visitor method to process a decimal value in Hiderow in runtime to return a two variants result.
		/// </summary>
		/// <param name="context">Runtime function context.</param>
		/// <param name="state">the var with the state.</param>
		/// <param name="value">the actual value.</param>
		/// <returns>
		/// The result as a <c>Variant</c>.
		/// </returns>
		public override CurryState<Variant> Visit(IRuntimeFunctionContext context, Variant state, decimal value)
		{
			// Uses the same zero test as the double and int overloads so all numeric types agree.
			return value != 0 ? CurryState.Create(RuntimeValueProxy.Create(true), this) : CurryState.Create(RuntimeValueProxy.Create(false), this);
		}

		/// <summary>
		/// Visitor method to process a integer value in Hiderow in runtime to return a two variants result.
		/// </summary>
		/// <param name="context">Runtime function context.</param>
		/// <param name="state">the var with the state.</param>
		/// <param name="value">the actual value.</param>
		/// <returns>
		/// The result as a <c>Variant</c>.
		/// </returns>
		public override CurryState<Variant> Visit(IRuntimeFunctionContext context, Variant state, int value)
		{
			// Example: -3 gives true and 0 gives false.
			return value != 0 ? CurryState.Create(RuntimeValueProxy.Create(true), this) : CurryState.Create(RuntimeValueProxy.Create(false), this);
		}

		/// <summary>
		/// Expected result of this function is a bool value.
		/// </summary>
		/// <param name="context">Runtime function context.</param>
		/// <param name="state">The state.</param>
		/// <returns>
		/// The result as a <c>Variant</c>.
		/// </returns>
		public override Variant GetResult(IRuntimeFunctionContext context, Variant state)
		{
			// The state is already the final variant built by a Visit overload, so it is returned
			// unchanged.
			return state;
		}
	}
}
