/*
 * String extension methods that parse text to a nullable decimal, double or int, returning null
 * when parsing fails. Each method first tries a plain parse with the default styles and current
 * culture. If that fails, it trims whitespace, strips trailing percent signs and retries with
 * NumberStyles.Any. When a percent sign was removed, the result is divided by 100, so "12.5%"
 * becomes 0.125 in a culture that uses '.' as the decimal separator.
 */
using System;
using System.Globalization;

namespace Sollavo.Runtime.Calculation.Values.Services
{
    public static class ExcelStringConversion
    {
        public static decimal? TryParseToDecimal(this string value)
        {
            decimal result;
            if (Decimal.TryParse(value, out result))
                return result;
            var isPercentage = false;
            value = value.Trim();
            if (value.EndsWith("%"))
            {
                isPercentage = true;
                // TrimEnd removes every trailing '%', so "50%%" is handled like "50%" and is still
                // divided by 100 only once.
                value = value.TrimEnd('%');
            }
            if (Decimal.TryParse(value, NumberStyles.Any, null, out result))
                return isPercentage ? result / 100 : result;
            return null;
        }

        public static double? TryParseToDouble(this string value)
        {
            double result;
            if (Double.TryParse(value, out result))
                return result;
            var isPercentage = false;
            value = value.Trim();
            if (value.EndsWith("%"))
            {
                isPercentage = true;
                value = value.TrimEnd('%');
            }
            if (Double.TryParse(value, NumberStyles.Any, null, out result))
                return isPercentage ? result / 100 : result;
            return null;
        }

        public static int? TryParseToInt32(this string value)
        {
            int result;
            if (Int32.TryParse(value, out result))
                return result;
            var isPercentage = false;
            value = value.Trim();
            if (value.EndsWith("%"))
            {
                isPercentage = true;
                value = value.TrimEnd('%');
            }
            if (Int32.TryParse(value, NumberStyles.Any, null, out result))
                return isPercentage ? result / 100 : result;
            return null;
        }
    }
}
