/*
 * Finds the 1-based position of one text inside another without regard to case, starting at an
 * optional 1-based position. A currying chain assigns the search text, then the text to search
 * through (_arg2Visitor), then the optional start (_arg3Visitor). A two-argument call reaches
 * ImplementationFor2Args, which fills in a start of 1. Texts with * or ? are turned into a regular
 * expression; other texts use a plain ordinal search.
 */
using Sollavo.Core;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using System;
using System.Text.RegularExpressions;

namespace Sollavo.Runtime.Calculation.Functions
{
	[FunctionMetadata(82)]
	public class RuntimeFunctionSearch : CurryText<Tuple<string, string, int>>, IRuntimeFunction
	{
		public RuntimeFunctionSearch()
			: base(
				CurryArgument.Assign1Of3,
				CurryResult.InvalidValue,
				_arg2Visitor)
		{
		}

		static Variant Implementation(
			IRuntimeFunctionContext context,
			Tuple<string, string, int> state)
		{
			string firstString = state.Item1;   // findString
			string secondString = state.Item2;  // withinText
			int startNum = state.Item3;

			// The start must fall inside the text being searched, so searching an empty text is
			// always an invalid-value error.
			if (startNum < 1 || startNum > secondString.Length)
			{
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}
			else if (String.IsNullOrEmpty(firstString))
			{
				// An empty search text matches at once and returns the start position itself.
				return RuntimeValueProxy.Create(startNum);
			}
			else if (firstString.Contains("?") || firstString.Contains("*"))
			{
				// Escaping first makes every other character literal; then unescaped \* and \?
				// become .* and ., and a tilde-escaped wildcard becomes a literal one: "a~*b*"
				// escapes to "a~\*b\*", then becomes "a~\*b.*", and finally "a\*b.*".
				firstString = System.Text.RegularExpressions.Regex.Escape(firstString);
				firstString = _star.Replace(firstString, ".*");
				firstString = _question.Replace(firstString, ".");
				firstString = firstString.Replace("~\\*", "\\*");
				firstString = firstString.Replace("~\\?", "\\?");

				try
				{
					// A pattern that the Regex constructor rejects is caught below as an
					// ArgumentException and reported as an invalid-value error.
					Regex regex = new Regex(firstString, RegexOptions.IgnoreCase);
					Match match = regex.Match(secondString, startNum - 1);
					if (match.Success)
					{
						return RuntimeValueProxy.Create(match.Index + 1);
					}
					else
					{
						return RuntimeValueProxy.RuntimeErrorInvalidValue;
					}
				}
				catch (ArgumentException)
				{
					return RuntimeValueProxy.RuntimeErrorInvalidValue;
				}
			}
			else
			{
				// A plain search uses an ordinal, case-insensitive IndexOf from the zero-based
				// start; the 0-based index is converted back to a 1-based position.
				int result = secondString.IndexOf(
					firstString,
					startNum - 1,
					StringComparison.OrdinalIgnoreCase);
				if (result < 0)
				{
					return RuntimeValueProxy.RuntimeErrorInvalidValue;
				}
				else
				{
					return RuntimeValueProxy.Create(result + 1);
				}
			}
		}

		static Variant ImplementationFor2Args(
			IRuntimeFunctionContext context,
			Tuple<string, string, int> state)
		{
			// A start of 1 makes a two-argument call search from the first character.
			return Implementation(context, Tuple.Create(state.Item1, state.Item2, 1));
		}

		/// <summary>
		/// This visitor is declared before _arg2Visitor because static fields initialise in textual
		/// order, and _arg2Visitor needs it to be set already.
		/// </summary>
		static readonly ICurryingVisitor<Tuple<string, string, int>> _arg3Visitor =
			new CurryInt<Tuple<string, string, int>>(
				CurryArgument.Assign3Of3,
				ImplementationFor2Args,
				CurryVisitor.CalculatedReturn<Tuple<string, string, int>>(Implementation));

		static readonly ICurryingVisitor<Tuple<string, string, int>> _arg2Visitor =
			new CurryText<Tuple<string, string, int>>(
				CurryArgument.Assign2Of3,
				CurryResult.InvalidValue,
				_arg3Visitor);

		private static readonly Regex _star = new Regex(@"(?<!~)\\\*", RegexOptions.Compiled, Constants.RegexTimeout);
		private static readonly Regex _question = new Regex(@"(?<!~)\\\?", RegexOptions.Compiled, Constants.RegexTimeout);
	}
}
