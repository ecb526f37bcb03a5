/*
 * Combines two references on the same sheet into one range reference covering their union. It
 * registers that reference with the context as an indirect reference and returns it as the value.
 */
using System;
using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions
{
	[FunctionMetadata(1014)]
	public class RuntimeFunctionRange : IRuntimeFunction
	{
		public Variant Call( IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			if (arguments.NumArguments != 2)
			{
				context.RecordErrorEvent("wrong number of arguments to function Range");
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}
			return Implementation(context, arguments.Arg0, arguments.Arg1 );
		}
		public Variant Implementation( IRuntimeFunctionContext context, Variant Left, Variant Right )
		{
			var left = ResolveRangeVisitor.Resolve( context, Left );
			var right = ResolveRangeVisitor.Resolve( context, Right );
			// If either operand fails to resolve to a valid range, the result is the invalid-value
			// error.
			if (left.Range.Invalid || right.Range.Invalid)
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			// Sheets are matched by uniform id, so references on different sheets cannot be
			// combined.
			if (left.Sheet.UniformId.CompareTo( right.Sheet.UniformId ) != 0)
				return RuntimeValueProxy.RuntimeErrorInvalidValue;

			var union = left.Range.Union( right.Range );

			// The new reference is created through the left sheet's formset and tied to the
			// calling function's uniform id.
			var reference = left.Sheet.Formset.ReferenceCreator.CreateRangeReference( context.FunctionContext.UniformId, left.Sheet.UniformId, union, true, true, true, true );
			context.AddIndirectReference( reference );
			return RuntimeValueProxy.Proxy.CreateValue(reference);
		}
	}
}
