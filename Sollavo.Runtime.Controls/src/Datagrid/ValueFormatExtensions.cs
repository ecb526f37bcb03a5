using System.Text.RegularExpressions;
using Sollavo.Runtime.Calculation.Formatting;

namespace Sollavo.Runtime.Controls.Datagrid
{
	/// <summary>
	/// What kind of value a column's format shows, read from its rule text: a date rule ("[D?'MMM
	/// dd, yyyy']") or a date picture (one with "yy", as the sort comparer reads dates), a number
	/// rule (a branch on N: "[N?'0']", "[N>0?...]"), and a decimal when its number picture has
	/// digits after a point ("0.00", "#,##0.00"). The grids map these to the column's type in order
	/// date, decimal, number.
	/// </summary>
	public static class ValueFormatExtensions
	{
		private static readonly Regex DateRule = new Regex(@"\bD\s*\?|yy", RegexOptions.Compiled);
		private static readonly Regex NumberRule = new Regex(@"\bN\s*(\?|[<>=])", RegexOptions.Compiled);
		private static readonly Regex NumberPicture = new Regex(@"^[#0,.\s%$\-()]*[#0][#0,.\s%$\-()]*$", RegexOptions.Compiled);
		private static readonly Regex DecimalPicture = new Regex(@"[#0]\.[#0]", RegexOptions.Compiled);

		public static bool IsDateTime(this ValueFormat format)
		{
			return DateRule.IsMatch(format.Format);
		}

		public static bool IsNumeric(this ValueFormat format)
		{
			var text = format.Format;
			return NumberRule.IsMatch(text) || NumberPicture.IsMatch(text);
		}

		public static bool IsDecimal(this ValueFormat format)
		{
			return format.IsNumeric() && DecimalPicture.IsMatch(format.Format);
		}
	}
}
