using System;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Core;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Structure.Forms.Client;

namespace Sollavo.Runtime.Calculation.Functions
{
	/// <summary>
	/// The runtime function LOCKIF. Calls to this function are resolved by the runtime and return a value.
	/// </summary>
	[FunctionMetadata(348)]
	public class RuntimeFunctionLockif : IRuntimeFunction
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
			// Condition and value are required, and up to two optional arguments may follow, so
			// four at most.
			if (arguments.NumArguments < 2 || arguments.NumArguments > 4)
			{
				context.RecordErrorEvent("wrong number of arguments to function LOCKIF");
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
			Variant lockCondition = arguments.PopArg();
			bool? condition = ValueResolver.ResolveBool(context, lockCondition);
			Variant value = ResolveLockifValue.Resolve(context, arguments.PopArg());
			// With no third argument, overwrite on entry defaults to true.
			bool? overwriteOnEntry = arguments.HasArgsRemaining ? ValueResolver.ResolveBool(context, arguments.PopArg()) : true;
			// With no fourth argument, the replacement used on overwrite is the value argument
			// itself.
			Variant hasCustomOverwriteFlag = arguments.HasArgsRemaining ? ResolveLockifValue.Resolve(context, arguments.PopArg()) : value;
			// This is the previous result of this formula, which is kept while the cell stays
			// locked.
			Variant replaceValueDuringRuntime = context.PriorFormulaValue;

			if (!condition.HasValue || !overwriteOnEntry.HasValue)
			{
				// The condition is resolved again so an error it carries is returned as it is
				// instead of a generic invalid value.
				var lockInvalidValue = ResolveLockifValue.Resolve(context, lockCondition);
				return lockInvalidValue.IsError() ? lockInvalidValue : RuntimeValueProxy.RuntimeErrorInvalidValue; 
			}
			
			// LOCKIF only works in a cell; anywhere else it gives an invalid value.
			var cell = context.FunctionContext as ICell;
			if (cell == null)
			{
 				return RuntimeValueProxy.RuntimeErrorInvalidValue;
 			}
			bool created;
			// The old lock flag must be read before the write below overwrites it.
			var isLocked = cell.MetadataValues.GetOrCreateItem(StandardRuntimeMetadata.IsLocked, out created).Value;
			cell.MetadataValues.GetOrCreateItem(StandardRuntimeMetadata.IsLocked, out created).Value = condition.Value;

			if (!condition.Value)
			{
				return value;
			}
			// A cell whose flag was false before is just now becoming locked, so it returns the
			// new value once.
			if (isLocked.TryAsBool.IsSuccess && !isLocked.AsBool)
			{
				return value;
			}
			// In every other locked case the prior result is kept, so the value cannot change
			// while locked.
			value = replaceValueDuringRuntime;
			
			if (overwriteOnEntry.Value)
			{
				// If there is no prior result yet, the override value is used so a locked cell
				// does not start out empty.
				if (context.PriorFormulaValue.IsEmpty ||
				    context.PriorFormulaValue.IsUnset)
				{
					value = hasCustomOverwriteFlag;
				}
			}

			return value;
		}
		
		/// <summary>
		/// Visitor implementation for resolving a variant, preserving literal empty values (not converting them to text)
		/// </summary>
		private class ResolveLockifValue : ResolveValueVisitor
		{
			private static readonly IRuntimeValueVisitorWithState<IRuntimeFunctionContext, Variant, Variant> Visitor = new ResolveLockifValue();
			
			/// <summary>
			/// Constructor.
			/// </summary>
			public ResolveLockifValue()
				: base(false)
			{
			}

			/// <summary>
			/// Forces the visitor to resolve the input value to performance values
			/// </summary>
			/// <param name="context">The context.</param>
			/// <param name="value">The value.</param>
			/// <returns>The resolved value.</returns>
			public static Variant Resolve(IRuntimeFunctionContext context, Variant value)
			{
				// The value is used as both the input and the starting state for the visit.
				return value.Accept(context, value, Visitor);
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
			public override Variant VisitSpecial(IRuntimeFunctionContext context, Variant state, VariantTypeCode specialType)
			{
				switch (specialType)
				{
					// Empty and bit values resolve to integer zero instead of being turned into
					// text.
					case VariantTypeCode.Empty:
					case VariantTypeCode.Boolean:
						// Same behavior as not supplying any value, can't resolve to a reference anyway.
						return Variant.ZeroInt32;
					default:
						return base.VisitSpecial(context, state, specialType);
				}
			}
		}
	}
}
