using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Core;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Functions;

namespace Sollavo.Runtime.Calculation.Functions
{
	/// <summary>
	/// The runtime function GENEVENT. Calls to this function are resolved by the runtime and return a value.
	/// </summary>
	[FunctionMetadata(363)]
	public class RuntimeFunctionGenevent : IRuntimeFunction
	{
		/// <summary>
		/// Main method as defined by the interface <c>IRuntimeFunction</c>. 
		/// </summary>
		/// <param name="context">Provides the context that is needed to process functions at runtime.</param>
		/// <param name="arguments">Provides the arguments of the function as <c>Variant</c>s.</param>
		/// <returns>
		/// The result as a <c>Variant</c>.
		/// </returns>
		public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			// Event name and trigger are required, and up to three optional values may follow, so
			// five arguments at most.
			if (arguments.NumArguments < 2 || arguments.NumArguments > 5)
			{
				context.RecordErrorEvent("wrong number of arguments to function GENEVENT");
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}
			return this.Implementation(context, arguments);
		}

		/// <summary>
		/// Implementation of the function processing. Available for derived classes.
		/// </summary>
		/// <param name="context">Provides the context that is needed to process functions at runtime.</param>
		/// <param name="arguments">Provides the arguments of the function as <c>Variant</c>s.</param>
		/// <returns>
		/// The result as a <c>Variant</c>.
		/// </returns>
		public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			// Arguments are popped in order, so the order of these lines must match the formula's
			// argument order.
			string eventName = ValueResolver.ResolveText(context, arguments.PopArg());
			int? trigger = ValueResolver.ResolveInt(context, arguments.PopArg());
			// This is recorded before popping, because HasArgsRemaining changes after each PopArg.
			bool isCustomProvided = arguments.HasArgsRemaining;
			var customValue = isCustomProvided ? ResolveValueVisitor.Resolve(context, arguments.PopArg(), false) : RuntimeValueProxy.Empty;    
			var customPriorValue = arguments.HasArgsRemaining ? ResolveValueVisitor.Resolve(context, arguments.PopArg(), false) : RuntimeValueProxy.Empty;
			var customReference = arguments.HasArgsRemaining ? ResolveValueVisitor.Resolve(context, arguments.PopArg(), false) : RuntimeValueProxy.Empty;
			
			// The check comes after all pops, so optional arguments are resolved even when the
			// call fails.
			if (string.IsNullOrEmpty(eventName) || !trigger.HasValue)
			{
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			int triggerValue = trigger.Value;
			bool useEvent;
			// The trigger rule is shared with FIREMACRO; it decides both the return value and
			// whether an event is raised.
			var ret = RuntimeFunctionFiremacro.ProcessTrigger(context, isCustomProvided, customValue, triggerValue, out useEvent);

			if (useEvent)
			{
				// The event is tagged with the identity of the item that holds this formula.
				context.FireGenevent(eventName, context.FunctionContext.UniformId, customValue, customPriorValue, customReference);
			}

			return ret;
		}
	}
}
