/*
 * Blanks out formatted zero values. One helper maps an exact, fixed set of zero strings to what
 * remains after the zero is dropped; the other matches regex patterns to turn zero amounts into an
 * empty value or a bare dollar sign, and zero percentages into an empty value.
 */
using System;
using System.Text.RegularExpressions;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Core;

namespace Sollavo.Runtime.Calculation
{
	public static class FormattedValueExtensions
	{
		public static Tuple<string, bool> IsEmptyNumerical(this string test)
		{
			if (test == null)
			{
				return new Tuple<string, bool>(string.Empty, false);
			}

			// The flag marks a recognized zero form, e.g. "0 .00" gives ".00" and true; any other
			// text is returned unchanged with false.
			switch (test)
			{
				case "0":
				case "0.":
					return new Tuple<string, bool>(string.Empty, true);
				case ".00":
					return new Tuple<string, bool>(test, true);
				case "0 . 00":
					return new Tuple<string, bool>(". 00", true);
				case "0.00":
				case "0 .00":
					return new Tuple<string, bool>(".00", true);
				case "0%":
				case "0.00%":
					return new Tuple<string, bool>("%", true);
				default:
					return new Tuple<string, bool>(test, false);
			}
		}

	
		public static FormattedValue RemoveEmptyNumericValue(this FormattedValue value)
		{
			Regex zeroPercentPattern = new Regex(@"^\s*0*(?:\.0+)?\%\s*$", RegexOptions.None, Constants.RegexTimeout);
			Regex ZeroWithOptionalWhiteSpace = new Regex(@"^\$?\s*0{1,2}\s*$", RegexOptions.None, Constants.RegexTimeout);
			Regex zeroWithDots = new Regex(@"^\$?\s*0?\s*\.\s*0*\s*$", RegexOptions.None, Constants.RegexTimeout);
			var formattedValue = value.Text;
			//Valid regex for 0 or empty for non-percentage value
			if (ZeroWithOptionalWhiteSpace.IsMatch(formattedValue) || zeroWithDots.IsMatch(formattedValue))
			{
				// For example, "$ 0.00" returns "$" and keeps the original actions, while "0."
				// returns empty.
				if (!formattedValue.StartsWith("$"))
				{
					return FormattedValue.Empty;
				}

				return new FormattedValue("$", value.Actions);

			}
			//Valid regex for 0% or empty for percentage
			if (zeroPercentPattern.IsMatch(formattedValue))
			{
				return FormattedValue.Empty;
			}

			return value;
		}
	}
}
