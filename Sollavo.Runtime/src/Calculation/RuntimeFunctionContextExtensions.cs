using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Formulas;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation
{
	/// <summary>
	/// Extension helpers that let runtime functions read their arguments, wrap their results and
	/// record events, all using the calling function context as the source.
	/// </summary>
	public static class RuntimeFunctionContextExtensions
	{
		// Called in BuildDone (Pass 0) so that the ViewUnder references can be setup.
		public static void CreateViewUpon(
			this IRuntimeFunctionContext context,
			IValueArray array,
			int col)
		{
			// If the array is null then it must be undefined so we cannot do anything.
			// If it has no uniform id then it must be some expressioned array so we cannot do anything.
			// Also skip the derived arrays as otherwise we can produce cases where the "real" cell references itself.
			if ((array == null) || (array.ContainerUniformId == null) || array.IsDerivedArray())
				return;

			// This code only applies to models.  Resource tables have bindings not references for indexed
			// tables.
			var formset = context.GetParentFormset();
			// No parent formset means there is nothing to resolve ids against, so no view link can
			// be made.
			if (formset == null)
				return;

			// The cell that owns the array. It may not resolve to a MatrixCell, in which case bc
			// is null and the link step below is skipped.
			var bc = formset.ResolveId(array.ContainerUniformId) as MatrixCell;

			// If this cell has a custom formula and it is registered the don't try and view it
			if (bc != null)
				foreach (FunctionRuntimeFormulaComponent comp in bc.FormulaSlot.Formula.Components.OfType<FunctionRuntimeFormulaComponent>())
					if (comp.FunctionId == 506)
						return;

			// The cell that hosts the calling function. It becomes the view side of the link.
			var vc = formset.ResolveId(context.FunctionContext.UniformId) as MatrixCell;
			// Both cells must resolve. If either is missing, the method leaves every node
			// unchanged.
			if ((bc != null) && (vc != null))
			{
				// Only cells flagged as eligible may become views. Any other caller returns here
				// before a node is touched.
				if (!vc.IsEligibleViewDef)	//view definitions are attached only to those CellNodes from the constant arrays
					return;

				// A node that is already a view is never used as a target. This keeps every view
				// exactly one step from the node it shows.
				var bn = bc.Reference.Node;
				if (bn.IsView)
					return;

				// The view node points at its target before the reverse entry is added. Both
				// directions are set together on this path, so they stay in step.
				var vn = vc.Reference.Node;
				vn.ViewOn = bn;
				// ViewedBy is created lazily, so a node that nothing views keeps it null. Readers
				// must allow for null.
				if (bn.ViewedBy == null)
					bn.ViewedBy = new Dictionary<int, List<CalculationNode>>();
				// The viewers are grouped by the column passed in. Different columns of the same
				// array get separate lists.
				List<CalculationNode> list;
				// The first viewer for a column creates that column's list.
				if (!bn.ViewedBy.TryGetValue(col, out list))
				{
					list = new List<CalculationNode>();
					bn.ViewedBy.Add(col, list);
				}
				// The check makes repeat calls for the same view and column idempotent, so running
				// the build pass twice leaves no duplicate entry.
				if (!list.Contains(vn))
					list.Add(vn);
			}
		}

		/// <summary>
		/// Because of Conditional("DEBUG"), calls to this method, and the evaluation of their
		/// arguments, are removed from non-DEBUG builds. The method must stay void for the
		/// attribute to apply.
		/// </summary>
		[Conditional("DEBUG")] // to keep the DEBUG-error reporting for functions built, and not iterate them each time
		static void ReportDebugBuildError(
			IRuntimeFunctionContext context,
			string errorMessage,
			params object[] args)
		{
			// Same sink as RecordErrorEvent, so debug-only reports look like ordinary error
			// events.
			context.EventTracker.RecordErrorEvent(context.FunctionContext.UniformId, errorMessage, args);
		}

		/// <summary>
		/// Record an error event using the calling runtime function context as the source of the event.
		/// </summary>
		/// <param name="context">The calling context.</param>
		/// <param name="errorMessage">The message to record that is the reason for the error.</param>
		/// <param name="args">Any additional arguments needed to explain the error message.  The structures used for this must be
		///								able to be X-Y persisted.</param>
		public static void RecordErrorEvent(
			this IRuntimeFunctionContext context,
			string errorMessage,
			params object[] args)
		{
			// The source id is always the calling function's uniform id, never the id of the cell
			// that caused the problem.
			context.EventTracker.RecordErrorEvent(context.FunctionContext.UniformId, errorMessage, args);
		}

		/// <summary>
		/// Records a macro event, using the calling function's uniform id as the source. The args
		/// follow the same persistence rule as for error events.
		/// </summary>
		public static void RecordMacroEvent(
			this IRuntimeFunctionContext context,
			string message,
			params object[] args)
		{
			context.EventTracker.RecordMacroEvent(context.FunctionContext.UniformId, message, args);
		}

		#region Extract arguments

		/// <summary>
		/// Extract a scalar double argument.
		/// </summary>
		/// <remarks>
		/// If the calling context needs to set error then the <paramref name="gotError"/> should be read after
		/// and handled as needed.
		/// </remarks>
		/// <param name="context">The calling context.</param>
		/// <param name="numArguments">The number of arguments from the function context.</param>
		/// <param name="arguments">The arguments from the function context.</param>
		/// <param name="argumentIndex">The index of the argument to resolve and convert.</param>
		/// <param name="gotError">If an error was set then this will be true on return.</param>
		/// <param name="defaultValue">The value to use when the index exceed the arguments count.</param>
		/// <returns>The resolved argument converted into a double.</returns>
		public static double ExtractArgument(
			this IRuntimeFunctionContext context,
			int numArguments,
			IList<Variant> arguments,
			int argumentIndex,
			ref bool gotError,
			double defaultValue)
		{
			// The default is used only when the index is at or past numArguments. A present
			// argument that resolves to nothing returns whatever the converter returns, not
			// defaultValue.
			double value;
			// numArguments, not arguments.Count, bounds the read. The caller must keep it no
			// larger than the list length, or the indexer throws.
			if (argumentIndex < numArguments)
			{
				// hasValue is local, so callers cannot tell a resolved value from a converter
				// fallback.
				bool hasValue = false;
				value = context.ResolveAndConvertToDouble(arguments[argumentIndex], ref hasValue);
			}
			else
				value = defaultValue;
			// Example: with numArguments = 2, index 2 returns defaultValue and index 1 returns the
			// converted second argument.
			return value;
		}

		/// <summary>
		/// Extract a scalar bool argument.
		/// </summary>
		/// <remarks>
		/// If the calling context needs to set error then the <paramref name="gotError"/> should be read after
		/// and handled as needed.
		/// </remarks>
		/// <param name="context">The calling context.</param>
		/// <param name="numArguments">The number of arguments from the function context.</param>
		/// <param name="arguments">The arguments from the function context.</param>
		/// <param name="argumentIndex">The index of the argument to resolve and convert.</param>
		/// <param name="gotError">If an error was set then this will be true on return.</param>
		/// <param name="defaultValue">The value to use when the index exceed the arguments count.</param>
		/// <returns>The resolved argument converted into a bool.</returns>
		public static bool ExtractArgument(
			this IRuntimeFunctionContext context,
			int numArguments,
			IList<Variant> arguments,
			int argumentIndex,
			ref bool gotError,
			bool defaultValue)
		{
			// Same rule as the double overload: the default applies only when the index is beyond
			// numArguments.
			bool value;
			// numArguments bounds the read, so it must not exceed the list length.
			if (argumentIndex < numArguments)
			{
				bool hasValue = false;
				value = context.ResolveAndConvertToBool(arguments[argumentIndex], ref hasValue);
			}
			else
				value = defaultValue;
			// Example: with numArguments = 1, index 0 is converted and index 1 gives defaultValue.
			return value;
		}

		/// <summary>
		/// Extract a scalar int argument.
		/// </summary>
		/// <remarks>
		/// If the calling context needs to set error then the <paramref name="gotError"/> should be read after
		/// and handled as needed.
		/// </remarks>
		/// <param name="context">The calling context.</param>
		/// <param name="numArguments">The number of arguments from the function context.</param>
		/// <param name="arguments">The arguments from the function context.</param>
		/// <param name="argumentIndex">The index of the argument to resolve and convert.</param>
		/// <param name="gotError">If an error was set then this will be true on return.</param>
		/// <param name="defaultValue">The value to use when the index exceed the arguments count.</param>
		/// <returns>The resolved argument converted into an int.</returns>
		public static int ExtractArgument(
			this IRuntimeFunctionContext context,
			int numArguments,
			IList<Variant> arguments,
			int argumentIndex,
			ref bool gotError,
			int defaultValue)
		{
			// The default applies only when the argument is absent, not when conversion finds no
			// value.
			int value;
			// numArguments bounds the read, so it must not exceed the list length.
			if (argumentIndex < numArguments)
			{
				bool hasValue = false;
				value = context.ResolveAndConvertToInt32(arguments[argumentIndex], ref hasValue);
			}
			else
				value = defaultValue;
			// Example: with numArguments = 3 and defaultValue = 0, index 3 returns 0.
			return value;
		}

		/// <summary>
		/// Extract a scalar string argument.
		/// </summary>
		/// <remarks>
		/// If the calling context needs to set error then the <paramref name="gotError"/> should be read after
		/// and handled as needed.
		/// </remarks>
		/// <param name="context">The calling context.</param>
		/// <param name="numArguments">The number of arguments from the function context.</param>
		/// <param name="arguments">The arguments from the function context.</param>
		/// <param name="argumentIndex">The index of the argument to resolve and convert.</param>
		/// <param name="gotError">If an error was set then this will be true on return.</param>
		/// <param name="defaultValue">The value to use when the index exceed the arguments count.</param>
		/// <returns>The resolved argument converted into a string.</returns>
		public static string ExtractArgument(
			this IRuntimeFunctionContext context,
			int numArguments,
			IList<Variant> arguments,
			int argumentIndex,
			ref bool gotError,
			string defaultValue)
		{
			// A present argument is always converted. A null or empty result comes from the
			// converter, not from defaultValue.
			string value;
			// numArguments bounds the read, so it must not exceed the list length.
			if (argumentIndex < numArguments)
			{
				bool hasValue = false;
				value = context.ResolveAndConvertToString(arguments[argumentIndex], ref hasValue);
			}
			else
				value = defaultValue;
			// A null defaultValue is returned as is when the argument is absent.
			return value;
		}

		/// <summary>
		/// Extract a range argument.
		/// </summary>
		/// <remarks>
		/// If the calling context needs to set error then the <paramref name="gotError"/> should be read after
		/// and handled as needed.
		/// </remarks>
		/// <param name="context">The calling context.</param>
		/// <param name="numArguments">The number of arguments from the function context.</param>
		/// <param name="arguments">The arguments from the function context.</param>
		/// <param name="argumentIndex">The index of the argument to resolve and convert.</param>
		/// <param name="gotError">If an error was set then this will be true on return.</param>
		/// <returns>The resolved argument converted into a matrix or <c>null</c> is index not in the argument list.</returns>
		/// <returns>The resolved argument derived into a matrix that uses the <see cref="RuntimeVariantTypeInfo.UndefValue"/> type for null cells.</returns>
		public static IMatrix<Variant> ExtractRangeArgument(
			this IRuntimeFunctionContext context,
			int numArguments,
			IList<Variant> arguments,
			int argumentIndex,
			ref bool gotError)
		{
			// null is the only signal that the argument was absent. It does not set gotError.
			IMatrix<Variant> matrix = null;
			// numArguments bounds the read, so it must not exceed the list length.
			if (argumentIndex < numArguments)
			{
				// Unlike the scalar extractors, this one passes gotError on, so the resolver can
				// set it.
				matrix = context.ResolveToMatrix(arguments[argumentIndex], ref gotError);
			}
			// Callers must separate a null return for a missing argument from one that comes with
			// gotError set.
			return matrix;
		}

		/// <summary>
		/// Extract a array argument.
		/// </summary>
		/// <remarks>
		/// If the calling context needs to set error then the <paramref name="gotError"/> should be read after
		/// and handled as needed.
		/// </remarks>
		/// <param name="context">The calling context.</param>
		/// <param name="numArguments">The number of arguments from the function context.</param>
		/// <param name="arguments">The arguments from the function context.</param>
		/// <param name="argumentIndex">The index of the argument to resolve and convert.</param>
		/// <param name="gotError">If an error was set then this will be true on return.</param>
		/// <returns>The resolved argument converted into a value array or <c>null</c> is index not in the argument list.</returns>
		public static IValueArray ExtractArrayArgument(
			this IRuntimeFunctionContext context,
			int numArguments,
			IList<Variant> arguments,
			int argumentIndex,
			ref bool gotError)
		{
			// An absent argument returns null with gotError unchanged. A present argument of the
			// wrong type returns null with gotError set to true.
			IValueArray result = null;
			if (argumentIndex < numArguments)
			{
				// The argument is resolved fully first, so a reference to an array is followed
				// down to the array itself.
				var resolved = context.DeepResolveToValue(arguments[argumentIndex]);
				// Only two shapes are accepted: a plain value array, or a cell data array that is
				// unwrapped to its ValueArray.
				var valueType = resolved.GetValueType();
				if (valueType == RuntimeVariantTypeInfo.ValueArray)
					result = resolved.ActualValue<IValueArray>();
				else if (valueType == RuntimeVariantTypeInfo.CellDataArray)
					result = resolved.ActualValue<ICellDataArray>().ValueArray;
				else
					gotError = true;
			}
			// gotError is only ever set to true here, never cleared, so one flag can gather errors
			// across several extractions.
			return result;
		}

		/// <summary>
		/// Extract a scalar double argument.
		/// </summary>
		/// <remarks>
		/// If the calling context needs to set error then the <paramref name="gotError"/> should be read after
		/// and handled as needed.
		/// </remarks>
		/// <param name="context">The calling context.</param>
		/// <param name="arguments">The arguments from the function context.</param>
		/// <param name="argumentIndex">The index of the argument to resolve and convert.</param>
		/// <param name="gotError">If an error was set then this will be true on return.</param>
		/// <param name="defaultValue">The value to use when the index exceed the arguments count.</param>
		/// <returns>The resolved argument converted into a double.</returns>
		public static double ExtractArgument(
			this IRuntimeFunctionContext context,
			FunctionArguments<Variant> arguments,
			int argumentIndex,
			ref bool gotError,
			double defaultValue)
		{
			// Same as the list overload, with the count taken from arguments.NumArguments.
			double value;
			// The default applies only when the index is beyond NumArguments.
			if (argumentIndex < arguments.NumArguments)
			{
				bool hasValue = false;
				value = context.ResolveAndConvertToDouble(arguments.Arg(argumentIndex), ref hasValue);
			}
			else
				value = defaultValue;
			// Example: with NumArguments = 2, index 5 returns defaultValue.
			return value;
		}

		/// <summary>
		/// Extract a scalar bool argument.
		/// </summary>
		/// <remarks>
		/// If the calling context needs to set error then the <paramref name="gotError"/> should be read after
		/// and handled as needed.
		/// </remarks>
		/// <param name="context">The calling context.</param>
		/// <param name="arguments">The arguments from the function context.</param>
		/// <param name="argumentIndex">The index of the argument to resolve and convert.</param>
		/// <param name="gotError">If an error was set then this will be true on return.</param>
		/// <param name="defaultValue">The value to use when the index exceed the arguments count.</param>
		/// <returns>The resolved argument converted into a bool.</returns>
		public static bool ExtractArgument(
			this IRuntimeFunctionContext context,
			FunctionArguments<Variant> arguments,
			int argumentIndex,
			ref bool gotError,
			bool defaultValue)
		{
			// Mirrors the list-based bool overload.
			bool value;
			// The default applies only when the index is beyond NumArguments.
			if (argumentIndex < arguments.NumArguments)
			{
				bool hasValue = false;
				value = context.ResolveAndConvertToBool(arguments.Arg(argumentIndex), ref hasValue);
			}
			else
				value = defaultValue;
			// An absent argument always yields defaultValue.
			return value;
		}

		/// <summary>
		/// Extract a scalar int argument.
		/// </summary>
		/// <remarks>
		/// If the calling context needs to set error then the <paramref name="gotError"/> should be read after
		/// and handled as needed.
		/// </remarks>
		/// <param name="context">The calling context.</param>
		/// <param name="arguments">The arguments from the function context.</param>
		/// <param name="argumentIndex">The index of the argument to resolve and convert.</param>
		/// <param name="gotError">If an error was set then this will be true on return.</param>
		/// <param name="defaultValue">The value to use when the index exceed the arguments count.</param>
		/// <returns>The resolved argument converted into an int.</returns>
		public static int ExtractArgument(
			this IRuntimeFunctionContext context,
			FunctionArguments<Variant> arguments,
			int argumentIndex,
			ref bool gotError,
			int defaultValue)
		{
			// Mirrors the list-based int overload.
			int value;
			// The default applies only when the index is beyond NumArguments.
			if (argumentIndex < arguments.NumArguments)
			{
				bool hasValue = false;
				value = context.ResolveAndConvertToInt32(arguments.Arg(argumentIndex), ref hasValue);
			}
			else
				value = defaultValue;
			// An absent argument always yields defaultValue.
			return value;
		}

		/// <summary>
		/// Extract a scalar string argument.
		/// </summary>
		/// <remarks>
		/// If the calling context needs to set error then the <paramref name="gotError"/> should be read after
		/// and handled as needed.
		/// </remarks>
		/// <param name="context">The calling context.</param>
		/// <param name="arguments">The arguments from the function context.</param>
		/// <param name="argumentIndex">The index of the argument to resolve and convert.</param>
		/// <param name="gotError">If an error was set then this will be true on return.</param>
		/// <param name="defaultValue">The value to use when the index exceed the arguments count.</param>
		/// <returns>The resolved argument converted into a string.</returns>
		public static string ExtractArgument(
			this IRuntimeFunctionContext context,
			FunctionArguments<Variant> arguments,
			int argumentIndex,
			ref bool gotError,
			string defaultValue)
		{
			// Mirrors the list-based string overload.
			string value;
			// The default applies only when the index is beyond NumArguments.
			if (argumentIndex < arguments.NumArguments)
			{
				bool hasValue = false;
				value = context.ResolveAndConvertToString(arguments.Arg(argumentIndex), ref hasValue);
			}
			else
				value = defaultValue;
			// An absent argument yields defaultValue, which may be null.
			return value;
		}

		/// <summary>
		/// Extract a range argument.
		/// </summary>
		/// <remarks>
		/// If the calling context needs to set error then the <paramref name="gotError"/> should be read after
		/// and handled as needed.
		/// </remarks>
		/// <param name="context">The calling context.</param>
		/// <param name="arguments">The arguments from the function context.</param>
		/// <param name="argumentIndex">The index of the argument to resolve and convert.</param>
		/// <param name="gotError">If an error was set then this will be true on return.</param>
		/// <returns>The resolved argument converted into a matrix or <c>null</c> is index not in the argument list.</returns>
		/// <returns>The resolved argument derived into a matrix that uses the <see cref="RuntimeVariantTypeInfo.UndefValue"/> type for null cells.</returns>
		public static IMatrix<Variant> ExtractRangeArgument(
			this IRuntimeFunctionContext context,
			FunctionArguments<Variant> arguments,
			int argumentIndex,
			ref bool gotError)
		{
			// A null result means the argument was absent, unless gotError was set by the
			// resolver.
			IMatrix<Variant> matrix = null;
			// Arguments are read through Arg(index) and bounded by NumArguments.
			if (argumentIndex < arguments.NumArguments)
			{
				// gotError is passed on, so the resolver decides whether this counts as an error.
				matrix = context.ResolveToMatrix(arguments.Arg(argumentIndex), ref gotError);
			}
			// The caller must check both the null return and gotError.
			return matrix;
		}

		/// <summary>
		/// Extract a array argument.
		/// </summary>
		/// <remarks>
		/// If the calling context needs to set error then the <paramref name="gotError"/> should be read after
		/// and handled as needed.
		/// </remarks>
		/// <param name="context">The calling context.</param>
		/// <param name="arguments">The arguments from the function context.</param>
		/// <param name="argumentIndex">The index of the argument to resolve and convert.</param>
		/// <param name="gotError">If an error was set then this will be true on return.</param>
		/// <returns>The resolved argument converted into a value array or <c>null</c> is index not in the argument list.</returns>
		public static IValueArray ExtractArrayArgument(
			this IRuntimeFunctionContext context,
			FunctionArguments<Variant> arguments,
			int argumentIndex,
			ref bool gotError)
		{
			// Same type rules as the list overload: an absent argument returns null with no error,
			// and a wrong type sets gotError.
			IValueArray result = null;
			// Arguments are read through Arg(index) and bounded by NumArguments.
			if (argumentIndex < arguments.NumArguments)
			{
				// The argument is resolved fully before its type is checked.
				var resolved = context.DeepResolveToValue(arguments.Arg(argumentIndex));
				// Only ValueArray and CellDataArray values are accepted.
				var valueType = resolved.GetValueType();
				if (valueType == RuntimeVariantTypeInfo.ValueArray)
					result = resolved.ActualValue<IValueArray>();
				else if (valueType == RuntimeVariantTypeInfo.CellDataArray)
					result = resolved.ActualValue<ICellDataArray>().ValueArray;
				else
					gotError = true;
			}
			// gotError is only ever set to true here, so errors from earlier extractions are kept.
			return result;
		}

		#endregion

		#region Create Results

		/// <summary>
		/// Create a value wrapper for a result value array.
		/// </summary>
		/// <param name="context">The calling context.</param>
		/// <param name="value">The value to be wrapped.</param>
		/// <returns>The wrapped value.</returns>
		public static Variant CreateValue(
			this IRuntimeFunctionContext context,
			IValueArray value)
		{
			// All CreateValue overloads delegate to the shared RuntimeValueProxy.Proxy, so every
			// result is wrapped the same way whichever context makes it. The context argument is
			// not used.
			return RuntimeValueProxy.Proxy.CreateValue(value);
		}

		/// <summary>
		/// Create a value wrapper for a result double.
		/// </summary>
		/// <param name="context">The calling context.</param>
		/// <param name="value">The value to be wrapped.</param>
		/// <returns>The wrapped value.</returns>
		public static Variant CreateValue(
			this IRuntimeFunctionContext context,
			double value)
		{
			return RuntimeValueProxy.Proxy.CreateValue(value);
		}

		/// <summary>
		/// Create a value list for a result enumerable.
		/// </summary>
		/// <param name="context">The calling context.</param>
		/// <param name="value">The value to be wrapped.</param>
		/// <returns>The wrapped value.</returns>
		public static Variant CreateValueFromList(
			this IRuntimeFunctionContext context,
			IEnumerable<Variant> value)
		{
			// The list is wrapped as a single Variant value.
			return RuntimeValueProxy.Proxy.CreateValueFromList(value);
		}

		/// <summary>
		/// Create a value wrapper for a result int.
		/// </summary>
		/// <param name="context">The calling context.</param>
		/// <param name="value">The value to be wrapped.</param>
		/// <returns>The wrapped value.</returns>
		public static Variant CreateValue(
			this IRuntimeFunctionContext context,
			int value)
		{
			// The int is passed as an int, which gives the proxy's int overload, not the double
			// one.
			return RuntimeValueProxy.Proxy.CreateValue(value);
		}

		/// <summary>
		/// Create a value wrapper for a result decimal.
		/// </summary>
		/// <param name="context">The calling context.</param>
		/// <param name="value">The value to be wrapped.</param>
		/// <returns>The wrapped value.</returns>
		public static Variant CreateValue(
			this IRuntimeFunctionContext context,
			decimal value)
		{
			// The decimal is passed as a decimal, which gives the proxy's decimal overload.
			return RuntimeValueProxy.Proxy.CreateValue(value);
		}

		/// <summary>
		/// Create a value wrapper for a result Guid.
		/// </summary>
		/// <param name="context">The calling context.</param>
		/// <param name="value">The value to be wrapped.</param>
		/// <returns>The wrapped value.</returns>
		public static Variant CreateValue(
			this IRuntimeFunctionContext context,
			Guid value)
		{
			return RuntimeValueProxy.Proxy.CreateValue(value);
		}

		/// <summary>
		/// Create a value wrapper for a result DateTime.
		/// </summary>
		/// <param name="context">The calling context.</param>
		/// <param name="value">The value to be wrapped.</param>
		/// <returns>The wrapped value.</returns>
		public static Variant CreateValue(
			this IRuntimeFunctionContext context,
			DateTime value)
		{
			return RuntimeValueProxy.Proxy.CreateValue(value);
		}

		/// <summary>
		/// Create a value wrapper for a result bool.
		/// </summary>
		/// <param name="context">The calling context.</param>
		/// <param name="value">The value to be wrapped.</param>
		/// <returns>The wrapped value.</returns>
		public static Variant CreateValue(
			this IRuntimeFunctionContext context,
			bool value)
		{
			return RuntimeValueProxy.Proxy.CreateValue(value);
		}

		/// <summary>
		/// Create a value wrapper for a result string.
		/// </summary>
		/// <param name="context">The calling context.</param>
		/// <param name="value">The value to be wrapped.</param>
		/// <returns>The wrapped value.</returns>
		public static Variant CreateValue(
			this IRuntimeFunctionContext context,
			string value)
		{
			return RuntimeValueProxy.Proxy.CreateValue(value);
		}

		/// <summary>
		/// Create a value wrapper for a result CalcValueError.
		/// </summary>
		/// <param name="context">The calling context.</param>
		/// <param name="value">The value to be wrapped.</param>
		/// <returns>The wrapped value.</returns>
		public static Variant CreateValue(
			this IRuntimeFunctionContext context,
			CalcValueError value)
		{
			// An error is returned as an ordinary wrapped value, not thrown.
			return RuntimeValueProxy.Proxy.CreateValue(value);
		}

		/// <summary>
		/// Create a value wrapper for a result IReference.
		/// </summary>
		/// <param name="context">The calling context.</param>
		/// <param name="reference">The value to be wrapped.</param>
		/// <returns>The wrapped value.</returns>
		public static Variant CreateValue(
			this IRuntimeFunctionContext context,
			IReference reference)
		{
			// The reference is wrapped as a value and returned as the result.
			return RuntimeValueProxy.Proxy.CreateValue(reference);
		}
        #endregion

    }
}
