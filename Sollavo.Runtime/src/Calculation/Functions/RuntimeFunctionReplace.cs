/*
 * Implements a four-argument text replacement that swaps a span of the first text, given by a
 * 1-based start and a character count, for the fourth text. The constructor starts a currying
 * chain: the base class assigns the first argument as text, then _arg2Visitor and _arg3Visitor
 * take the two integers and _arg4Visitor takes the replacement text. Each stage passes
 * CurryResult.InvalidValue to its base, and the last stage hands the filled tuple to
 * Implementation.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
	[FunctionMetadata(119)]
	public class RuntimeFunctionReplace : CurryText<System.Tuple<string, int, int, string>>, IRuntimeFunction
	{
		public RuntimeFunctionReplace()
			: base(
				CurryArgument.Assign1Of4,
				CurryResult.InvalidValue,
				_arg2Visitor)
		{
		}

		static Variant Implementation(
			IRuntimeFunctionContext context,
			System.Tuple<string, int, int, string> state)
		{
			// A start of 1 or more keeps start - 1 non-negative for Substring in DoReplace; a
			// count of zero is allowed and makes the call a pure insertion.
			if (state.Item2 <= 0 || state.Item3 < 0)
				return RuntimeValueProxy.RuntimeErrorInvalidValue;

			return RuntimeValueProxy.Create(
				DoReplace(state.Item1, state.Item2, state.Item3, state.Item4));
		}

		static string DoReplace(
			string originalText,
			int start,
			int numChars,
			string replaceText)
		{
			// Both indexes are clamped to the text length, so a span past the end appends instead
			// of throwing: "abcdef", 3, 2, "XY" gives startChar 2, endChar 4 and "abXYef", while
			// "abc", 10, 2 gives 3 and 3 and "abc" plus the new text.
			int startChar = System.Math.Min(start - 1, originalText.Length);
			int endChar = System.Math.Min(startChar + numChars, originalText.Length);
			string firstPart = originalText.Substring(0, startChar);
			string lastPart = originalText.Substring(endChar);

			return firstPart + replaceText + lastPart;
		}

		/// <summary>
		/// Static readonly fields initialise in textual order, so each visitor is declared before
		/// the one that references it; reordering them would hand a null next visitor to the
		/// earlier stage.
		/// </summary>
		static readonly ICurryingVisitor<System.Tuple<string, int, int, string>> _arg4Visitor =
			new CurryText<System.Tuple<string, int, int, string>>(
				CurryArgument.Assign4Of4,
				CurryResult.InvalidValue,
				CurryVisitor.CalculatedReturn<System.Tuple<string, int, int, string>>(Implementation));

		static readonly ICurryingVisitor<System.Tuple<string, int, int, string>> _arg3Visitor =
			new CurryInt<System.Tuple<string, int, int, string>>(
				CurryArgument.Assign3Of4,
				CurryResult.InvalidValue,
				_arg4Visitor);

		static readonly ICurryingVisitor<System.Tuple<string, int, int, string>> _arg2Visitor =
			new CurryInt<System.Tuple<string, int, int, string>>(
				CurryArgument.Assign2Of4,
				CurryResult.InvalidValue,
				_arg3Visitor);
	}
}
