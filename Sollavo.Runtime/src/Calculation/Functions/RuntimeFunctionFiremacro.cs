using System;
using System.Diagnostics;
using JetBrains.Annotations;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Functions
{
	/// <summary>
	/// Implements the FIREMACRO function.
	/// </summary>
	[FunctionMetadata(466)]
	public class RuntimeFunctionFiremacro : IRuntimeFunction
	{
		/// <summary>
		/// Accepts two or three arguments: the macro range, the trigger type and an optional
		/// trigger value. Any other count is recorded and yields the invalid-value error without
		/// evaluating anything.
		/// </summary>
		public Variant Call([NotNull] IRuntimeFunctionContext context, [NotNull] FunctionArguments<Variant> arguments)
		{
			if (arguments.NumArguments < 2 || arguments.NumArguments > 3)
			{
				context.RecordErrorEvent("wrong number of arguments to function FIREMACRO");
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}
			return Implementation(context, arguments);
		}

		/// <summary>
		/// Records a diagnostic event with respect to macro processing.
		/// </summary>
		/// <param name="context">The runtime context.</param>
		/// <param name="message">The diagnostic message.</param>
		[Conditional("TRACK_MACROS")]
		public static void RecordMacroEvent(IRuntimeFunctionContext context, string message)
		{
			// Compiled away unless TRACK_MACROS is defined, so callers must not rely on this call
			// for side effects.
			context.EventTracker.RecordEvent(RuntimeEventType.Macro, context.FunctionContext.UniformId, message);
		}

		/// <summary>
		/// Process the supplied trigger parameters and compute the value.
		/// </summary>
		/// <param name="context">The runtime context.</param>
		/// <param name="hasTriggerValue">Whether there was one.</param>
		/// <param name="triggerValue">The current trigger value.</param>
		/// <param name="triggerType">The type number (0..7).</param>
		/// <param name="triggered">Whether the condition was triggered.</param>
		/// <returns>The requested new value.</returns>
		public static Variant ProcessTrigger([NotNull] IRuntimeFunctionContext context, bool hasTriggerValue, Variant triggerValue, int triggerType, out bool triggered)
		{
			// Trigger types with no case, such as 0, 3 and anything outside 1..6, return the
			// trigger argument unchanged, which becomes the stored prior value for the next
			// evaluation.
			Variant newValue = triggerValue;
			triggered = false;
			//
			// Get the trigger value by dereferencing.
			//
			if (ResolveValueVisitor.Resolve(context, triggerValue, true).IsCellDataArray())
			{
				// Trigger cannot be an array.
				context.RecordErrorEvent("An array cannot be used as the trigger of FireMacro at {0}", context.FunctionContext.UniformId);
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}
			// An unset prior value counts as empty, so the first evaluation compares against empty
			// rather than failing.
			Variant prior = context.PriorFormulaValue.IsUnset
								? Variant.Empty
								: context.PriorFormulaValue;
			switch (triggerType)
			{
				case 1:
					// FALSE to TRUE

					// Need the trigger value.
					if (!hasTriggerValue)
					{
						newValue = RuntimeValueProxy.RuntimeErrorInvalidValue;
						break;
					}

					bool? oldVal = context.ResolveBool(prior);
					bool? val = context.ResolveBool(triggerValue);

					// true if old is not equal to 1 (true), and the new value is true
					bool triggeredFalse = !oldVal.HasValue || !oldVal.Value;
					bool resultTrue = val.HasValue && val.Value;
					if (triggeredFalse && resultTrue)
					{
						triggered = true;
					}
					// The result is stored as the prior value, so it must be the resolved boolean
					// for the next FALSE-to-TRUE test to see the transition.
					newValue = RuntimeValueProxy.Create(resultTrue);
					break;

				case 2:

					// any change

					// Need the trigger value
					if (!hasTriggerValue)
					{
						newValue = RuntimeValueProxy.RuntimeErrorInvalidValue;
						break;
					}

					// A fuzzy numeric comparison is used so tiny floating-point differences do not
					// count as a change. Returning the raw trigger value keeps it as the prior for
					// the next comparison.
					triggered = FuzzyNumericValueComparison.Compare(context, prior, triggerValue) != 0;
					if (triggered)
					{
						break;
					}

					break;

				case 3:
					// any evaluation - no value
					triggered = true;
					break;
				case 4:

					// any TRUE

					// Need the trigger value
					if (!hasTriggerValue)
					{
						newValue = RuntimeValueProxy.RuntimeErrorInvalidValue;
						break;
					}

					bool? oldValue = context.ResolveBool(prior);
					bool? newValue1 = context.ResolveBool(triggerValue);
					// Once the prior value is TRUE it stays TRUE, because the result ORs the old
					// and new values. The macro therefore fires only on the first TRUE after empty
					// or FALSE.
					bool resultFalse = oldValue.HasValue && oldValue.Value;
					bool resultTrue1 = newValue1.HasValue && newValue1.Value;

					if (!resultFalse && resultTrue1)
					{
						triggered = true;
					}
					newValue = RuntimeValueProxy.Create(resultTrue1 || resultFalse);
					break;
				case 5:
					//
					// Is TRUE
					//
					if (!hasTriggerValue)
					{
						// With no trigger value the result is the empty argument and nothing
						// fires.
						break;
					}
					bool? val2 = context.ResolveBool(triggerValue);
					bool isTrue = val2.HasValue && val2.Value;
					newValue = RuntimeValueProxy.Create(isTrue);
					triggered = isTrue;
					break;
				case 6:

					// first time TRUE

					// Need the trigger value
					if (!hasTriggerValue)
					{
						newValue = RuntimeValueProxy.RuntimeErrorInvalidValue;
						break;
					}

					// Empty resolves to null here, so only a never-set prior qualifies. A stored
					// FALSE blocks firing, unlike case 1.
					bool? oldVal1 = context.ResolveBoolAsNullOnEmpty(prior);
					bool? val1 = context.ResolveBool(triggerValue);

					bool triggeredNull = oldVal1.HasValue == false;
					bool resultTrue2 = val1.HasValue && val1.Value;
					if (triggeredNull && resultTrue2)
					{
						triggered = true;
					}

					newValue = RuntimeValueProxy.Create(resultTrue2);
					break;
				case 0:
					// unknown - no value
					break;
				default:
					break;
			}
			return newValue;
		}

		/// <summary>
		/// Translates trigger codes to messages.
		/// </summary>
		/// <param name="value">The trigger code.</param>
		/// <returns>The corresponding message.</returns>
		private static string translateTrigger(int value)
		{
			// Clamps the code into the table, shifted by one: -1 and below map to "unknown" at
			// index 0, 0 maps to index 1, and anything from 7 up maps to the trailing "unknown" at
			// index 8.
			return _triggers[Math.Max(-1, Math.Min(value, _triggers.Length-2)) + 1];
		}

		/// <summary>
		/// Implements the function.
		/// </summary>
		/// <param name="context">The function context.</param>
		/// <param name="arguments">The function arguments.</param>
		/// <returns>The computed value of the function.</returns>
		public Variant Implementation([NotNull] IRuntimeFunctionContext context, [NotNull] FunctionArguments<Variant> arguments)
		{
			//
			// Get the range param.
			//
			Variant rangeArg = arguments.PopArg();
			ISheet sheet;
			// The range is resolved before the trigger arguments are popped, because arguments are
			// consumed in order.
			MatrixRange selection = ResolveRangeVisitor.Resolve(context, rangeArg, out sheet);

			//
			// Get the trigger type.
			//
			Variant triggerTypeArg = arguments.PopArg();
			int? triggerTypeVal = context.ResolveInt(triggerTypeArg);

			//
			// Get the optional trigger value.
			//
			bool hasTriggerValue = arguments.HasArgsRemaining;
			Variant triggervalueArg = hasTriggerValue ? arguments.PopArg() : RuntimeValueProxy.Empty;

			//
			// Do the function.
			//
			if (selection.Invalid || !triggerTypeVal.HasValue)
			{
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}
			int triggerType = triggerTypeVal.Value;

			bool triggered;
			Variant newValue = ProcessTrigger(context, hasTriggerValue, triggervalueArg, triggerType, out triggered);

			context.RecordMacroEvent("FIREMACRO: {0} macro: {1} on {2} using {3} -> {4}", triggered ? "(TRIGGERED)" : "(IGNORED)", selection, translateTrigger(triggerType), triggervalueArg, newValue);

			if (triggered)
			{
				context.RecordMacroEvent($"FIREMACRO: Queueing {sheet.UniformId.ToCanonicalString()} {selection}");

				// Fire the macro.
				context.FireMacro(new SheetMacroCallContext(sheet, selection, true));
			}

			// Returns the value from ProcessTrigger, which becomes the prior formula value for the
			// next trigger comparison.
			return newValue;
		}

		/// <summary>
		/// The trigger type descriptions.
		/// </summary>
		private static readonly string[] _triggers = new string[]
		{
			"unknown",
			"do not trigger",
			"FALSE to TRUE transition",
			"any change",
			"any evaluation",
			"first FALSE to TRUE transition",
			"is TRUE",
			"first time on load if TRUE",
			"unknown"
		};
	}
}
