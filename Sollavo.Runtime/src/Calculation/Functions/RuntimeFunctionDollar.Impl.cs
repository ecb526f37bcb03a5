using System.Globalization;
using Sollavo.Runtime.Calculation.FunctionSupport;

namespace Sollavo.Runtime.Calculation.Functions
{
	public partial class RuntimeFunctionDollar
	{
		/// <summary>
		/// DOLLAR: the number as currency text with two decimals and thousands separators, a
		/// negative number in parentheses, e.g. 1234.567 gives "$1,234.57" and -5 gives "($5.00)".
		/// </summary>
		private static string DollarImpl(IRuntimeFunctionContext context, string state, double value)
		{
			string text = System.Math.Abs(value).ToString("#,##0.00", CultureInfo.InvariantCulture);
			return value < 0 ? "($" + text + ")" : "$" + text;
		}
	}
}
