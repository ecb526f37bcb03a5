/*
 * Returns the last characters of a text, one by default, and works element by element when the
 * text or the count is an array. The text is resolved first, falling back to an array. The count
 * is resolved as an integer, then as an array, then as parsed text. A scalar pair takes the final
 * branch. Otherwise a result array is built as large as the larger input, with cells outside
 * either input left empty.
 */
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using System;

namespace Sollavo.Runtime.Calculation.Functions
{
	[FunctionMetadata(116)]
	public class RuntimeFunctionRight : IRuntimeFunction
	{
		public Variant Call(
			IRuntimeFunctionContext context,
			FunctionArguments<Variant> arguments)
		{
			if (arguments.NumArguments < 1 || arguments.NumArguments > 2)
			{
				context.RecordErrorEvent("wrong number of arguments to function RIGHT");
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			return Implementation(context, arguments);
		}

		public Variant Implementation(
			IRuntimeFunctionContext context,
			FunctionArguments<Variant> arguments)
		{
			// The count is read before popping because the second PopArg is skipped for a
			// one-argument call, which leaves the count at its default.
			int numArguments = arguments.NumArguments;
			Variant firstArg = arguments.PopArg();
            Variant secondArg = numArguments > 1 ? arguments.PopArg() : Variant.Unset;

			string firstString = ValueResolver.ResolveText(context, firstArg);
			
			IValueArray firstArray = 
                                (firstString == null) ?
                                ResolveArrayVisitor.Resolve( context, firstArg) :
                                null;

			// An unresolvable count becomes -1, so it is handled like a negative count until the
			// array and text fallbacks below have a chance to supply a value.
			int numChars =
				(numArguments > 1) ?
				ValueResolver.ResolveInt(context, secondArg).GetValueOrDefault(-1) :
				1;
			IValueArray secondArray =
				(numArguments > 1 && numChars < 0) ?
				ResolveArrayVisitor.Resolve(context, secondArg) :
				null;

            string secondString = (numArguments > 1 && numChars < 0) ?
                ValueResolver.ResolveText(context, secondArg) :
                null;

			// The text is parsed only when the count is exactly -1, so a real negative integer
			// such as -5 keeps its value and is rejected by the next check.
			if (numChars == -1 && secondArray == null && secondString != null)
			{
				if (!int.TryParse(secondString, out numChars))
					numChars = -1;
			}

			if (numChars < 0 && secondArray == null)
			{
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}
			else if (firstString == null && firstArray == null)
			{
				// A first argument that is neither text nor an array is returned as its deeply
				// resolved value, and this happens only after the count has passed its check.
				return context.DeepResolveToValue(firstArg);
			}
			else if(firstArray != null || secondArray != null)
			{
                        // Dimensions take the larger of the two inputs, and a missing array counts
                        // as zero, so a scalar paired with an array takes the array's shape.
                        int numRows = Math.Max(firstArray == null ? 0 : firstArray.NumRows,
                        secondArray != null ? secondArray.NumRows : 0);

				int numCols = Math.Max(firstArray == null ? 0 : firstArray.NumCols,
					secondArray != null ? secondArray.NumCols : 0);

				if( numRows < 0 || numCols < 0 )
				{
					return RuntimeValueProxy.RuntimeErrorInvalidReference;
				}

				CalcValueArray result = new CalcValueArray(numRows, numCols, "");

				if (firstArray != null)
				{
					// Row associations are copied only from the text array; an array that comes
					// only from the count adds none.
					result.SetRowAssociationSource(firstArray.RowAssociations);
				}

				for (int col = 1; col <= numCols; col++)
				{
					for (int row = 1; row <= numRows; row++)
					{
						MatrixPos pos = new MatrixPos(row, col);

						// Cells inside the result but outside either input become Empty, so arrays
						// of different shapes do not fail as a whole.
						if ((firstArray != null && !firstArray.InBounds(pos)) ||
							(secondArray != null && !secondArray.InBounds(pos)))
						{
							result.SetItem(
								pos,
								RuntimeValueProxy.Empty);

							continue;
						}

						if (firstArray != null)
						{
							Variant firstItem = firstArray.GetItem(pos);
							// A cell that is null, an error or not text is deeply resolved and
							// placed in the result as it is, so errors inside the array pass
							// through cell by cell.
							if (firstItem == null || firstItem.IsError() || firstItem.AsString == null)
							{
								result.SetItem(
									pos,
									context.DeepResolveToValue(firstItem));
								continue;
							}

							firstString = ValueResolver.ResolveText(context, firstItem);
						}

						if(secondArray != null)
						{
							Variant secondItem = secondArray.GetItem(pos);
							// The count for each cell is resolved the same way as the scalar
							// count: integer first, then parsed text. A cell that ends negative
							// gets its own invalid-value error, and the other cells are
							// unaffected.
							numChars = secondItem == null ?
								-1 :
								ValueResolver.ResolveInt(context, secondItem).GetValueOrDefault(-1);
							if (numChars == -1)
							{
								String value = ValueResolver.ResolveText(context, secondItem);
								if (value != null && !int.TryParse(value, out numChars))
									numChars = -1;
							}

							if (numChars < 0)
							{
								result.SetItem(pos, RuntimeValueProxy.RuntimeErrorInvalidValue);
								continue;
							}
						}

						// The count is clamped to the length and the suffix taken: "hello" with 3
						// gives Substring(2, 3), "llo", and with 10 gives the whole word.
						int length = firstString.Length;
						int endIndex = Math.Min(numChars, length);
						String resultString = firstString.Substring(
							firstString.Length - endIndex,
							endIndex);
						result.SetItem(pos, RuntimeValueProxy.Create(resultString));
					}
				}	// end for col

				bool error = false;
				// A failed conversion of the built array into a Variant is reported through the
				// error flag and turned into an invalid-value error.
				Variant arrayresult = RuntimeValueProxy.Proxy.CreateFromObject(result, ref error);

				if (!error)
				{
					return arrayresult;
				}

				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}
			else
			{
				// In the scalar branch the count is already known to be zero or more, so clamping
				// it to the length keeps the start index at zero or above.
				numChars = Math.Min(numChars, firstString.Length);
				firstString = firstString.Substring(firstString.Length - numChars, numChars);
				return RuntimeValueProxy.Create(firstString);
			}
		}
	}
}
