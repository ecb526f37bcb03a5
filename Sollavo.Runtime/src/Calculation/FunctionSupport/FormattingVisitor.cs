/*
 * Turns runtime values into text under one user format string held per instance. Scalars go
 * through DoFormat, which rewrites the format once into a .NET composite format with
 * PrepareStandardFormat, caches it and calls String.Format. Strings and value lists instead split
 * the format into top-level brace groups with ExtractSubExpressions and interpret each group
 * themselves, lists creating a nested FormattingVisitor for each item format. Either path hands
 * its text to DoProcessing when the format holds an unescaped [..] section, which strips those
 * sections into FormatAction entries. Most failures come back as marker text rather than
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Sollavo.Core;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.FunctionSupport
{
	public class FormattingVisitor: IRuntimeValueVisitor<IRuntimeFunctionContext, FormattedValue>, IVariantVisitor<IRuntimeFunctionContext, FormattedValue>
	{
		/// <summary>
		/// Matches an unescaped '[' through the nearest unescaped ']'; the lazy match makes
		/// "[a][b]" two matches rather than one.
		/// </summary>
		private static readonly Regex _findSquareBrackets = new Regex(@"(?<!\\)(\[.*?(?<!\\)])", RegexOptions.Compiled, Constants.RegexTimeout);
		/// <summary>
		/// Matches an unescaped '{' not already followed by "0:", so PrepareStandardFormat can
		/// insert the argument index after it.
		/// </summary>
		private static readonly Regex _addZeroToCurlyBraces = new Regex(@"(?<!\\){(?!0:)", RegexOptions.Compiled, Constants.RegexTimeout);
		private static readonly Regex _hasAnyCurlyBraceExpression = new Regex(@"(?<!\\){.*(?<!\\)}", RegexOptions.Compiled, Constants.RegexTimeout);
		private static readonly Regex _hasEscapedCurlyBraces = new Regex(@"(\\{)|(\\})", RegexOptions.Compiled, Constants.RegexTimeout);
		private static readonly Regex _hasAtSymbol = new Regex(@"(?<!\\)@", RegexOptions.Compiled, Constants.RegexTimeout);
		/// <summary>
		/// Splits a list sub-expression into up to three colon-separated parts: slice (no colons),
		/// delimiter (may hold "\:"), and item format (everything after the second colon). For
		/// example ":, :N2" gives an empty slice, delimiter ", " and item format "N2".
		/// </summary>
		private static readonly Regex _matchListSubExpr = new Regex(@"^([^:]*)(?::((?:\\:|[^:])*)(?::(.*))?)?$", RegexOptions.Compiled, Constants.RegexTimeout);

		private readonly string _format;
		/// <summary>
		/// Set on the first DoFormat call and reused afterwards, together with _hasEscapedBraces
		/// and _needsPostProcessing, which PrepareStandardFormat sets at the same time; the format
		/// is prepared once per instance.
		/// </summary>
		private string _preparedFormat;
		private bool _hasEscapedBraces;

		private bool _needsPostProcessing;
		/// <summary>
		/// Reads false until PrepareStandardFormat has run.
		/// </summary>
		public bool NeedsPostProcessing { get { return _needsPostProcessing; } }

		public FormattingVisitor(string format)
		{
			_format = format;
		}

		public FormattedValue DoProcessing(string formattedValue)
		{
			var matches = _findSquareBrackets.Matches(formattedValue);
			IList<FormatAction> postProcessingActions = new List<FormatAction>();

			// Walks matches from last to first; every action already recorded lies after the
			// current bracket, so subtracting its length keeps their indexes relative to the fully
			// stripped string. For "ab[x]cd[y]": [y] at 7 is recorded and removed, then [x] at 2
			// shifts it to 4, giving "abcd" with actions (2,"x") and (4,"y").
			for (int i = matches.Count - 1; i >= 0; i--)
			{
				var group = matches[i].Groups[1];

				var index = group.Index;
				var count = group.Length;

				// Drops only the enclosing brackets; any backslashes inside the section stay in
				// the action text.
				var text = group.Value.Substring(1, count - 2);

				foreach (var actionToPatch in postProcessingActions)
					actionToPatch.Index -= count;

				postProcessingActions.Insert(0, new FormatAction(index, text));

				formattedValue = formattedValue.Remove(index, count);
			}

			return new FormattedValue(formattedValue, postProcessingActions);
		}

		/// <summary>
		/// Unknown, Unset and FailedMatch go through DoFormat as marker text, so the user format
		/// still wraps them; Empty and StickyEmpty skip the format and yield empty text; any other
		/// code throws.
		/// </summary>
		public FormattedValue VisitSpecial(IRuntimeFunctionContext context, VariantTypeCode specialType)
		{
			switch (specialType)
			{
				case VariantTypeCode.Unknown:
					return DoFormat("<Unknown>");
				case VariantTypeCode.Unset:
					return DoFormat("<Unset>");
				case VariantTypeCode.Empty:
				case VariantTypeCode.StickyEmpty:
					return new FormattedValue("", null);

				case VariantTypeCode.FailedMatch:
					return DoFormat("<FailedMatch>");
				default:
					throw new ArgumentOutOfRangeException("specialType");
			}
		}

		public string PrepareStandardFormat(string format)
		{
			// preparing escape or remove curly brace
			// For User defined type
			if (_hasAnyCurlyBraceExpression.IsMatch(format))
			{
				// Example: "{N2} kg" becomes "{0:N2} kg"; a group already written as "{0:" is left
				// as it is.
				format = _addZeroToCurlyBraces.Replace(format, @"$&0:");
			}
			else
			if (_hasAtSymbol.IsMatch(format))
			{
				// Example: "Total: @" becomes "Total: {0}".
				format = _hasAtSymbol.Replace(format, "{0}");
			}
			else
			{
				if (format.Length == 1)
				{
					// .NET reads a lone letter as a standard format (for instance "d" as short
					// date), so a '%' is prepended to force the custom specifier: "d" ends as
					// "{0:%d}", the day number.
					switch (format[0])
					{
						case 'd':
						case 'f':
						case 'g':
						case 'h':
						case 'H':
						case 'K':
						case 'm':
						case 'M':
						case 's':
						case 't':
						case 'y':
						case 'z':
						case ':':
						case '/':
						case 'F':
							// prepare standard long, integer, decimal etc.
							format = "%" + format;
							break;
					}
				}

				format = format.Replace(".)", @"'.)");

				// prepare standard date & time formatting e.g. "yyyyMMdd.HHmm" -> "yyyyMMdd'.'HHmm"
				format = "{0:" + format.Replace(".[", @"'.[") + "}";
			}
			// Escaped braces become placeholders {1} and {2}, which DoFormat fills with literal
			// "{" and "}" as extra String.Format arguments; the test runs on the already rewritten
			// format.
			_hasEscapedBraces = _hasEscapedCurlyBraces.IsMatch(format);
			if (_hasEscapedBraces)
			{
				format = format.Replace(@"\{", "{1}");
				format = format.Replace(@"\}", "{2}");
			}

			// Textual format 
			// make special replace of for post-pending/pre-pending strings
			_needsPostProcessing = _findSquareBrackets.IsMatch(format);

			return format;
		}

		/// <summary>
		/// An empty or null _format yields empty text on every call and caches nothing. A
		/// FormatException from String.Format, such as one from an unbalanced brace, yields
		/// "&lt;FORMATTING ERROR&gt;"; other exceptions propagate.
		/// </summary>
		private FormattedValue DoFormat(object value)
		{
			string format = _format;
			try
			{
				if (string.IsNullOrEmpty(_preparedFormat))
				{
					// empty format 
					if (String.IsNullOrEmpty(_format))
					{
						return new FormattedValue("", null);
					}

					// standard formatting for other data types (int etc.)
					format = PrepareStandardFormat(format);
					_preparedFormat = format;
				}
				else
				{
					format = _preparedFormat;
				}
				var result = _hasEscapedBraces ? String.Format(format, value, "{", "}") : String.Format(format, value);
				if (_needsPostProcessing)
				{
					return DoProcessing(result);
				}

				return new FormattedValue(result, null);
			}
			catch (FormatException)
			{
				return new FormattedValue("<FORMATTING ERROR>", null);
			}
		}

		public FormattedValue Visit(IRuntimeFunctionContext context, double value)
		{
			return DoFormat(value);
		}

		public FormattedValue Visit(IRuntimeFunctionContext context, int value)
		{
			return DoFormat(value);
		}

		/// <summary>
		/// Example: "Name: {U}!" with "bob" splits into "Name: ", "{U}" and "!", giving "Name:
		/// BOB!". Without any '{' the entire format is one sub-expression. A group lacking its
		/// closing brace (only the trailing piece can) sets the error flag, and any error replaces
		/// the whole output with "&lt;BADFORMAT&gt;".
		/// </summary>
		public FormattedValue Visit(IRuntimeFunctionContext context, string value)
		{
			bool gotError = false;

			string formattedValue;

			// Decided from the raw format, so brackets inside the value are stripped only when the
			// format itself has a bracket section.
			bool needsPostProcessing = _findSquareBrackets.IsMatch(_format);

			if (_format.Contains("{"))
			{
				var formattedRaw = new StringBuilder();

				foreach (var item in ExtractSubExpressions(_format).Where(sub => !string.IsNullOrEmpty(sub)))
				{
					if (item[0] == '{')
					{
						if (item[item.Length - 1] != '}')
							gotError = true;
						else
							formattedRaw.Append(ProcessStringSubExpression(context, item.Substring(1, item.Length - 2), value, ref gotError));
					}
					else
					{
						formattedRaw.Append(item);
					}
				}

				formattedValue = formattedRaw.ToString();
			}
			else
			{
				formattedValue = ProcessStringSubExpression(context, _format, value, ref gotError);
			}

			if (gotError)
			{
				return new FormattedValue("<BADFORMAT>", null);
			}

			if (needsPostProcessing)
			{
				return DoProcessing(formattedValue);
			}

			return new FormattedValue(formattedValue, null);
		}

		/// <summary>
		/// "L" and "U" change case with the current culture; anything else goes to
		/// StringFormatParameters. A parse failure sets the flag but still returns its Format
		/// output, which the caller then discards.
		/// </summary>
		private static string ProcessStringSubExpression(IRuntimeFunctionContext context, string subFormat, string value, ref bool gotError)
		{
			if (string.IsNullOrEmpty(subFormat))
				return string.Empty;

			switch (subFormat)
			{
				case "L":
					return value.ToLower();
				case "U":
					return value.ToUpper();
			}

			var parameters = new StringFormatParameters();
			if (!parameters.Parse(subFormat))
				gotError = true;

			return parameters.Format(value);
		}

		public FormattedValue Visit(IRuntimeFunctionContext context, bool value)
		{
			return DoFormat(value);
		}

		public FormattedValue Visit(IRuntimeFunctionContext context, Guid value)
		{
			return DoFormat(value);
		}

		public FormattedValue Visit(IRuntimeFunctionContext context, DateTime value)
		{
			return DoFormat(value);
		}

		public FormattedValue Visit(IRuntimeFunctionContext context, EnhancedValue value)
		{
			return DoFormat(value.Value);
		}

		public FormattedValue Visit(IRuntimeFunctionContext context, AppDefinedValue value)
		{
			return DoFormat(value);
		}

		/// <summary>
		/// Same splitting as the string overload, but each brace group is applied to the whole list
		/// by ProcessListSubExpression.
		/// </summary>
		public FormattedValue Visit(IRuntimeFunctionContext context, IEnumerable<Variant> valueList)
		{
			bool gotError = false;
			string formattedValue;

			bool needsPostProcessing = _findSquareBrackets.IsMatch(_format);

			if (_format.Contains("{"))
			{
				var formattedRaw = new StringBuilder();

				foreach (var item in ExtractSubExpressions(_format).Where(sub => !string.IsNullOrEmpty(sub)))
				{
					if (item[0] == '{')
					{
						if (item[item.Length - 1] != '}')
						{
							gotError = true;
						}
						else
						{
							formattedRaw.Append(ProcessListSubExpression(context, item.Substring(1, item.Length - 2), valueList, ref gotError));
						}
					}
					else
					{
						formattedRaw.Append(item);
					}
				}

				formattedValue = formattedRaw.ToString();
			}
			else
			{
				formattedValue = ProcessListSubExpression(context, _format, valueList, ref gotError);
			}

			if (gotError)
			{
				return new FormattedValue("<BADFORMAT>", null);
			}

			if (needsPostProcessing)
			{
				return DoProcessing(formattedValue);
			}

			return new FormattedValue(formattedValue, null);
		}

		/// <summary>
		/// Resolves a bare name as a global name under the current form instance; returns false
		/// when the built id is not an IReference, otherwise whatever the resolver reports.
		/// </summary>
		private static bool ResolveFormatReference(IRuntimeFunctionContext context, string reference, out Variant result)
		{
			// build fully qualified variant name (which is subject to reference resolution rules) from a simple relative name
			IReference refToResolve = context.FunctionContext.UniformId
											.GetParentId(FormsetUniformIdAxis.FormInstance)
											.CreateChildId(FormsetUniformIdAxis.GlobalName, reference) as IReference;

			if (refToResolve == null)
			{
				result = null;
				return false;
			}

			return context.ReferenceResolver.TryResolveToValue(refToResolve, out result);
		}

		private static string ProcessListSubExpression(IRuntimeFunctionContext context, string item, IEnumerable<Variant> valueList, ref bool gotError)
		{
			Match match = _matchListSubExpr.Match(item);

			if (!match.Success)
			{
				gotError = true;
				return "<BADFORMAT>";
			}

			string sliceExpr = match.Groups[1].Value;
			Variant sliced;
			// With no slice, the whole list becomes one value.
			if (string.IsNullOrEmpty(sliceExpr))
			{
				sliced = context.CreateValueFromList(valueList);
			}
			else
			{
				var slice = Slice.ParseSimple(sliceExpr);

				if (slice == null)
				{
					gotError = true;
					return "<BADSLICESYNTAX>";
				}


				// add bogus slice to get spacing code in slicer visitor
				IEnumerator<ISlice> enumerator = ((IEnumerable<ISlice>)new[] { slice }).GetEnumerator();
				// Positions the enumerator on its single slice before SlicerVisitor.Slice reads
				// it.
				enumerator.MoveNext();
				sliced = SlicerVisitor.Slice(context, enumerator, valueList);

				// A slice that selects nothing yields empty text, not an error.
				if (sliced.IsFailedMatch)
				{
					return string.Empty;
				}
			}

			string delimiter = match.Groups[2].Value;

			// Restores colons that the regex allowed in the delimiter only in their escaped form.
			delimiter = delimiter.Replace(@"\:", ":");


			string itemSubFormat = match.Groups[3].Value;

			// When the lambda cannot be resolved, "<BADFORMATREFERENCE>" is returned inline
			// without setting gotError, so the rest of the format still renders.
			if (itemSubFormat.StartsWith("@"))
			{
				// Formatting Lambda
				Variant customLambda;
				if (ResolveFormatReference(context, itemSubFormat.Substring(1), out customLambda))
				{
					// A list passes each element to the lambda separately and joins the results
					// with the delimiter; a single value is passed once.
					if (sliced.IsValueList)
					{
						return sliced.ActualValue< IEnumerable<Variant> >().Select(v =>
								FormatItemWithLambda(context, v, customLambda))
							.JoinWithDelimiter(
									string.Empty,
									delimiter,
									string.Empty,
									true
								);
					}

					return FormatItemWithLambda(context, sliced, customLambda);
				}

				return "<BADFORMATREFERENCE>";
			}

			// An empty item format gives a null formatter, which FormatItem treats as default
			// conversion.
			var itemFormatter = CreateSubFormatter(context, itemSubFormat);
			if (sliced.IsValueList)
			{
				return sliced.ActualValue< IEnumerable<Variant> >()
					.Select(v =>
						FormatItem(context, v, itemFormatter))
					.JoinWithDelimiter(
							string.Empty,
							delimiter,
							string.Empty,
							true
						);
			}

			return FormatItem(context, sliced, itemFormatter);
		}

		/// <summary>
		/// A failure converting the lambda's result to text yields "#Ref".
		/// </summary>
		private static string FormatItemWithLambda(IRuntimeFunctionContext context, Variant value, Variant lambda)
		{
			// Now Execute the lambda using the arguments supplied
			var formattedVariant = LambdaHelper.CallLambda(context, lambda, value);

			bool gotError = false;
			string asString = context.ResolveAndConvertToString(formattedVariant, ref gotError);
			return gotError ? "#Ref" : asString;
		}

		private static IRuntimeValueVisitor<IRuntimeFunctionContext, FormattedValue> CreateSubFormatter(IRuntimeFunctionContext context, string itemFormat)
		{
			if (!string.IsNullOrEmpty(itemFormat))
			{
				return new FormattingVisitor(itemFormat);
			}

			return null;
		}

		/// <summary>
		/// Without a formatter, the default conversion is used and its error flag is ignored;
		/// otherwise only the nested result's Text is kept, so FormatAction entries from the item's
		/// own brackets are dropped.
		/// </summary>
		private static string FormatItem(IRuntimeFunctionContext context, Variant item, IRuntimeValueVisitor<IRuntimeFunctionContext, FormattedValue> itemFormat)
		{
			if (itemFormat == null)
			{
				bool got = false;
				return RuntimeValueProxy.Proxy.ConvertToString(item, ref got);
			}

			return item.Accept(context, itemFormat).Text;
		}

		/// <summary>
		/// Counts brace depth so only outermost groups are yielded with their braces, and text
		/// between groups as-is; for example, "a{b{c}d}e" gives "a", "{b{c}d}", "e". A backslash
		/// makes the next brace literal but stays in the output. An unclosed group leaves a
		/// trailing piece that starts with '{' and lacks '}'.
		/// </summary>
		private static IEnumerable<string> ExtractSubExpressions(string pattern)
		{
			int level = 0;
			int markerStart = 0;
			bool inEscape = false;

			for (int p = 0; p < pattern.Length; p++)
			{
				switch (pattern[p])
				{
					case '\\':
						inEscape = true;
						break;
					case '{':
						if (inEscape)
						{
							inEscape = false;
							break;
						}

						if (++level == 1)
						{
							if (p > markerStart)
								yield return pattern.Substring(markerStart, p - markerStart);
							markerStart = p;
						}
						break;
					case '}':
						if (inEscape)
						{
							inEscape = false;
							break;
						}

						if (--level == 0)
						{
							yield return pattern.Substring(markerStart, p - markerStart + 1);
							markerStart = p + 1;
						}
						break;
					default:
						inEscape = false;
						break;
				}
			}

			if (markerStart < pattern.Length)
				yield return pattern.Substring(markerStart);
		}

		/// <summary>
		/// Byte arrays ignore the format and get marker text.
		/// </summary>
		public FormattedValue Visit(IRuntimeFunctionContext context, byte[] value)
		{
			return new FormattedValue("<BYTE ARRAY FORMATTING NOT IMPLEMENTED>", null);
		}

		public FormattedValue Visit(IRuntimeFunctionContext context, decimal value)
		{
			return DoFormat(value);
		}

		public FormattedValue Visit(IRuntimeFunctionContext context, CalcValueError value)
		{
			return DoFormat(value);
		}

		public FormattedValue Visit(IRuntimeFunctionContext context, IReference value)
		{
			return DoFormat(value);
		}

		public FormattedValue Visit(IRuntimeFunctionContext context, IValueArray value)
		{
			return DoFormat(value);
		}

		public FormattedValue Visit(IRuntimeFunctionContext context, ICellDataArray value)
		{
			return DoFormat(value);
		}

		public FormattedValue Visit(IRuntimeFunctionContext context, IValueArrayRef value)
		{
			return DoFormat(value);
		}

		/// <summary>
		/// Lambdas are shown as "&lt;Lambda&gt;" passed through the format.
		/// </summary>
		public FormattedValue Visit(IRuntimeFunctionContext context, RuntimeLambda value)
		{
			return DoFormat("<Lambda>");
		}
	}
}
