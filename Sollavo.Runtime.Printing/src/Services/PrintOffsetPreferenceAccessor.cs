/*
 * Stores a print offset preference as one string, a flag and a number joined by the separator, and
 * reads it back with Parse.
 */
using System;
using System.Globalization;

namespace Sollavo.Runtime.Printing.Services
{
    public static class PrintOffsetPreferenceAccessor
    {
        public const char PrefSeparator = '|';

        public static bool Parse(string preference, out bool useOffset, out double offsetValue)
        {
            useOffset = false;
            offsetValue = 0;

            // Example: "True|2.5" gives two parts, while "True" or "True|2|3" fail the count check
            // and return false.
            var values = preference.Split(PrefSeparator); // first one should be bool, second one should be double
            if (values.Length != 2)
            {
                return false;
            }

            return bool.TryParse(values[0], out useOffset) && double.TryParse(values[1], out offsetValue);
        }

        public static string Format(bool useOffset, double offsetValue)
        {
            // bool.ToString yields "True" or "False", which bool.TryParse reads back.
            return useOffset.ToString() + PrefSeparator.ToString(CultureInfo.InvariantCulture) + offsetValue;
        }
    }
}
