using System;
using System.Diagnostics.CodeAnalysis;
using Sollavo.Core.Collections;
using JetBrains.Annotations;
using Sollavo.Core.Extensions;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;

namespace Sollavo.Runtime.Calculation.Functions
{
	/// <summary>
	/// Implements the LOADWB() function.
	/// </summary>
	[FunctionMetadata(491)]
	[SuppressMessage("ReSharper", "ConvertToAutoProperty")]
	public class RuntimeFunctionLoadwb : CurryText<Tuple<string, string, bool, bool, PersistentStack<string>>>, IRuntimeFunction
	{
		/// <summary>
		/// Creates the function with its argument visitors.
		/// </summary>
		public RuntimeFunctionLoadwb()
			: base(CurryArgument.Assign1Of5, CurryResult.InvalidValue, _arg2Visitor)
		{
		}

		/// <summary>
		/// Starts the state.
		/// </summary>
		/// <returns>The initial state.</returns>
		public override CurryState<Tuple<string, string, bool, bool, PersistentStack<string>>> StartState()
		{
			// Default state: empty name and instance id, open true, hidden false and no extra
			// arguments. If either of the first two arguments is missing, Implementation returns
			// the invalid-value error.
			return CurryState.Create(Tuple.Create(string.Empty, string.Empty, true, false, PersistentStack<string>.Empty), this);
		}

		/// <summary>
		/// Implements the function.
		/// </summary>
		/// <param name="context">The Runtime context.</param>
		/// <param name="state">The arguments.</param>
		/// <returns>The result.</returns>
		private static Variant Implementation([JetBrains.Annotations.NotNull] IRuntimeFunctionContext context, [JetBrains.Annotations.NotNull]Tuple<string, string, bool, bool, PersistentStack<string>> state)
		{
			// The final tuple slot holds the arguments after the fourth. It is collected but not
			// read here.
			var (name, instanceId, open, hidden, never) = state;

			if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(instanceId))
			{
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			var parent = context.GetParentFormset();
			if (parent == null)
			{
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}
			var formKey = FormKey.Parse(name, instanceId);
			// The host is asked to load the workbook only if the parent formset does not already
			// know this form key, so repeated evaluation does not raise duplicate events.
			var knownForm = parent.GetFormId(formKey) != null;
			if (!knownForm)
			{
				Variant msgName = RuntimeValueProxy.Create(formKey.Name);
				Variant msgInstanceId = RuntimeValueProxy.Create(formKey.InstanceId);
				Variant msgHidden = RuntimeValueProxy.Create(hidden);
				// The hidden flag travels with the event; the host adds the form hidden when it is set.
				context.FireGenevent("LOADWB", context.FunctionContext.UniformId, msgName, msgInstanceId, msgHidden);
			}
			// Returns the instance id as given, whether or not a load was requested.
			return RuntimeValueProxy.Create(instanceId);
		}

		/// <summary>
		/// arg4 visitor
		/// </summary>
		private static readonly ICurryingVisitor<Tuple<string, string, bool, bool, PersistentStack<string>>> _arg4Visitor
		= new CurryBool<Tuple<string, string, bool, bool, PersistentStack<string>>>
			(CurryArgument.Assign4Of5, Implementation, new ArgNVisitor());

		/// <summary>
		/// arg3 visitor
		/// </summary>
		private static readonly ICurryingVisitor<Tuple<string, string, bool, bool, PersistentStack<string>>> _arg3Visitor
			= new CurryBool<Tuple<string, string, bool, bool, PersistentStack<string>>>
				(CurryArgument.Assign3Of5, Implementation, _arg4Visitor);

		/// <summary>
		/// arg2 visitor - String
		/// </summary>
		private static readonly ICurryingVisitor<Tuple<string, string, bool, bool, PersistentStack<string>>> _arg2Visitor
			= new CurryText<Tuple<string, string, bool, bool, PersistentStack<string>>>
				(CurryArgument.Assign2Of5, CurryResult.InvalidValue, _arg3Visitor);

		/// <summary>
		/// The remaining arguments visitor.
		/// </summary>
		private class ArgNVisitor : CurryingVisitorResolvedValue<Tuple<string, string, bool, bool, PersistentStack<string>>>
		{
			/// <summary>
			/// Accumulates the supplied argument.
			/// </summary>
			/// <param name="context">The function call context.</param>
			/// <param name="state">The state.</param>
			/// <param name="argValue">The argument value.</param>
			/// <returns>Updated state.</returns>
			public override CurryState<Tuple<string, string, bool, bool, PersistentStack<string>>> Visit(IRuntimeFunctionContext context, Tuple<string, string, bool, bool, PersistentStack<string>> state, string argValue)
			{
				// Repeat keeps this visitor active, so every further argument is pushed onto the
				// stack.
				return CurryState.Repeat(Tuple.Create(state.Item1, state.Item2, state.Item3, state.Item4, state.Item5.SafePush(argValue)));
			}

			/// <summary>
			/// Gets the result of the function.
			/// </summary>
			/// <param name="context">The runtime function context.</param>
			/// <param name="state">The argument state.</param>
			/// <returns>The result.</returns>
			public override Variant GetResult(IRuntimeFunctionContext context, Tuple<string, string, bool, bool, PersistentStack<string>> state)
			{
				return Implementation(context, state);
			}
		}
	}
}
