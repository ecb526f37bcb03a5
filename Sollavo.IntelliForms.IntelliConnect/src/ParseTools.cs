/*
 * Extracts the trailing run of digits of a string as an int, and reports failure instead of
 * throwing.
 */
using System;
using System.Text.RegularExpressions;
using Sollavo.Core;

namespace Sollavo.IntelliForms.IntelliConnect
{
    public class ParseTools
    {
        public static bool TryParseOffEnd(string str, out int val)
        {
            try
            {
                // "claim8482" gives 8482, while "8482x" fails. Null input, an out-of-range number
                // or a regex timeout also returns false with val 0.
                var match = Regex.Match(str, @"\d+$", RegexOptions.None, Constants.RegexTimeout);
                if (match.Success)
                {
                    val = Convert.ToInt32(match.Value);
                    return true;
                }
            }
            catch (Exception) { }

            val = 0;
            return false;
        }
    }
}
