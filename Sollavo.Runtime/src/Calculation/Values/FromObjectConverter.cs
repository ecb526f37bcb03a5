/*
 * Turns a plain object into a RuntimeValue in two steps. The caller's RuntimeValue visitor is
 * wrapped in an adapter that works on Variant, so a standard object dispatcher can run it. The
 * Variant it returns is then converted with RuntimeValue.FromVariant.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values.Arrays;


namespace Sollavo.Runtime.Calculation.Values
{
	internal class FromObjectConverter : IRuntimeValueDispatcher<object, RuntimeValue>
	{
		private readonly IRuntimeValueDispatcher<object, Variant> _dispatcher = new StandardObjectDispatcher<Variant>();

		#region IRuntimeValueDispatcher<object,RuntimeValue> Members

		public RuntimeValue Dispatch<TContext>(TContext context, IRuntimeVariantVisitor<TContext, RuntimeValue> visitor, object value)
		{
			var newVisitor = new RuntimeVariantVisitorAdapterToCalcValue<TContext>(visitor);
			return RuntimeValue.FromVariant(_dispatcher.Dispatch(context, newVisitor, value));
		}

		#endregion
	}
}
