/*
 * Inserts rows into a worksheet array during macro evaluation and can fill them from a source
 * range. Call checks the argument count and hands off to Implementation, which pops the arguments
 * in order: array, start row, row count, then source range. The start row defaults to just past
 * the last row and the count defaults to one. When a source is given, the new rows are filled by
 * cycling through its rows. The result is the number of rows inserted, zero when none are
 * requested, or an invalid-value error.
 */
using System;
using JetBrains.Annotations;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Functions
{
	/// <summary>
	/// Implements the MAADDROWS function.
	/// MAADDROWS( datatable [, start_row][, [num_rows] [, [source_range][, display]] ] )
	/// </summary>
	[FunctionMetadata(455)]
	public class RuntimeFunctionMaaddrows : IRuntimeFunction
	{
		public Variant Call([NotNull] IRuntimeFunctionContext context, [NotNull] FunctionArguments<Variant> arguments)
		{
			if (arguments.NumArguments < 1 || arguments.NumArguments > 4)
			{
				context.RecordErrorEvent("wrong number of arguments to function MAADDROWS");
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}
			return Implementation(context, arguments);
		}

		/// <summary>
		/// Implements the function.
		/// </summary>
		/// <param name="context">The function context.</param>
		/// <param name="arguments">The function arguments.</param>
		/// <returns>The computed value of the function.</returns>
		public Variant Implementation([NotNull] IRuntimeFunctionContext context, [NotNull] FunctionArguments<Variant> arguments)
		{
			// Outside macro evaluation nothing is changed; the result is a marker value wrapping
			// empty, which marks the call as an ignored macro.
			if (!context.InMacroEvaluation)
			{
				return RuntimeValueProxy.Proxy.CreateValue(AppDefinedValue.Create(RuntimeAppDefinedValue.IgnoredMacro, RuntimeValueProxy.Empty));
			}

			//
			// Get the array
			//
			Variant arrayArg = arguments.PopArg();
			IValueArray array = ResolveArrayVisitor.Resolve(context, arrayArg);

			//
			// Get the start row param.
			//	
			int? startRowPos = arguments.HasArgsRemaining ? context.ResolveInt(arguments.PopArg()) : -1;

			//
			// Get the num rows.
			//
			int? numRowsArg = arguments.HasArgsRemaining ? context.ResolveInt(arguments.PopArg()) : 1;
			// A start row of -1, whether omitted or passed, means append: for a 3-row array it
			// becomes 4, so the new rows go after the last one.
			if (array != null && startRowPos.HasValue && startRowPos.Value == -1)
			{
				// In arrays, first row is #1.
				startRowPos = array.NumRows + 1;
			}

			//
			// Check args.
			//
			if (!startRowPos.HasValue || !numRowsArg.HasValue || array == null || startRowPos.Value < 1 || numRowsArg.Value < 0)
			{
				// Invalid args.
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			//
			// Get the source.
			//
			MatrixRange sourceArg = MatrixRange.InvalidRange;
			ISheet fromSheet = null;
			// This is recorded before popping so the fill step below knows whether a source was
			// given.
			bool sourceRangePresent = arguments.HasArgsRemaining;
			if (sourceRangePresent)
			{
				sourceArg = ResolveRangeVisitor.Resolve(context, arguments.PopArg(), out fromSheet);
				if (sourceArg.Invalid)
				{
					return RuntimeValueProxy.RuntimeErrorInvalidValue;
				}
			}


			//
			// Add the rows?
			//
			if (numRowsArg.Value == 0)
			{
				// No rows.
				return Variant.ZeroInt32;
			}



			// Derived arrays are rejected before any insertion, so such an array is left
			// unchanged.
			if (array.IsDerivedArray())
			{
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}
			context.RecordMacroEvent("MAADDROWS: Array: {0} StartRow: {1} NumRows: {2}", array.ContainerUniformId is null ? "?" : array.ContainerUniformId.ToCanonicalString(), startRowPos.Value, numRowsArg.Value);

			// Do insertion
			array.InsertRows(startRowPos.Value, numRowsArg.Value);

			if (sourceRangePresent)
			{
				// Fill
				int columnsToCopy = Math.Min(array.NumCols, sourceArg.NumCols);
				// Source rows repeat when there are fewer of them than new rows: with 2 source
				// rows and 5 new rows, copyIndex runs 0,1,0,1,0. Columns beyond the narrower of
				// the array and the source keep whatever the insertion left.
				for (int i = 0; i < numRowsArg.Value; ++i)
				{
					int copyIndex = i % sourceArg.NumRows;
					for (int col = 0; col < columnsToCopy; ++col)
					{
						Variant value = fromSheet.SpreadsheetCells.GetItem(sourceArg.Row1 + copyIndex, sourceArg.Column1 + col, true).Value;
						int type = value.GetValueType().TypeNum;
						// Nested arrays and lambdas are not copied; each such cell gets an
						// invalid-reference error instead.
						if (type == VariantTypeInfo.ValueArray || type == VariantTypeInfo.Lambda)
						{
							value = RuntimeValueProxy.RuntimeErrorInvalidReference;
						}
						// Array positions are 1-based, so column index col is offset by one and
						// new row i lands at startRowPos + i.
						array.SetItem(MatrixPos.Create(startRowPos.Value + i, col + 1), value);
					}
				}
			}
			return RuntimeValueProxy.Proxy.CreateValue(numRowsArg.Value);
		}
	}
}
