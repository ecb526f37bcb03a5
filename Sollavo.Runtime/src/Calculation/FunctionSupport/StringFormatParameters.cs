/*
 * Parses a comma-separated format specification into flags and then applies them to text. Parse
 * fills in upper or lower case, left or right padding with a length and an optional pad character,
 * and at most one text slice. Format then applies them in a fixed order: slice, lower case, upper
 * case, left pad, right pad.
 */
using System.Text.RegularExpressions;
using Sollavo.Core;

namespace Sollavo.Runtime.Calculation.FunctionSupport
{
    public class StringFormatParameters
    {
        private bool UpperCase { get; set; }
        private bool LowerCase { get; set; }
        private bool PadLeft { get; set; }
        private bool PadRight { get; set; }
        private char PadChar { get; set; }
        private int PadLength { get; set; }
        private ISlice TextSlice { get; set; }

        /// <summary>
        /// \G anchors each match at the end of the previous one, so fields are read one after
        /// another from the start. Group 1 is the field name, and group 2 captures each
        /// comma-separated argument inside the parentheses. For example, "PadLeft(5,0)" gives the
        /// field "PadLeft" with the captures "5" and "0".
        /// </summary>
        private static readonly Regex _matchStringParams = new Regex(@"\G,?([^,(]+)(?:\((?:,?([^,)]+|\\,))*\))?", RegexOptions.None, Constants.RegexTimeout);

        public string Format(string text)
        {
            if (TextSlice != null)
            {
                // The slice runs first, so case changes and padding work on the sliced text. No
                // function context is passed.
                text = Slice.SliceText(null, TextSlice, text);
            }
            if (LowerCase)
                text = text.ToLower();
            // Upper case runs after lower case, so it wins when both are set.
            if (UpperCase)
                text = text.ToUpper();
            if (PadLeft)
                text = text.PadLeft(PadLength, PadChar);
            if (PadRight)
                text = text.PadRight(PadLength, PadChar);
            return text;
        }

        /// <summary>
        /// Returns false for an unknown field, a second slice, or a pad field without an integer
        /// length. Flags set before the failure stay set.
        /// </summary>
        public bool Parse(string format)
        {
            var matches = _matchStringParams.Matches(format);
            foreach (Match match in matches)
            {
                var field = match.Groups[1].Value;
                switch (field)
                {
                    case "U":
                        UpperCase = true;
                        continue;
                    case "L":
                        LowerCase = true;
                        continue;
                    case "PadLeft":
                    case "PadRight":
                        // A pad field needs at least its length argument, and a bare "PadLeft"
                        // fails.
                        if (match.Groups[2].Captures.Count < 1)
                            return false;
                        break;
                    default:
                        // Any other field must parse as a simple slice, and only one slice is
                        // allowed per specification.
                        var slice = Slice.ParseSimple(field);
                        if (slice != null)
                        {
                            if (TextSlice != null)
                                return false;
                            TextSlice = slice;
                        }
                        else
                            return false;
                        continue;
                }

                if (!int.TryParse(match.Groups[2].Captures[0].Value, out var value))
                {
                    return false;
                }
                PadLength = value;

                if (match.Groups[2].Captures.Count > 1)
                {
                    // The pad character is the first character of the second argument. A leading
                    // backslash escapes the next character, so "\," pads with a comma.
                    var charValue = match.Groups[2].Captures[1].Value;
                    PadChar = charValue[0];
                    if (PadChar == '\\' && charValue.Length > 1)
                        PadChar = charValue[1];
                }
                else
                {
                    PadChar = ' ';
                }

                // Only one pad direction stays active, and a later pad field overrides an earlier
                // one.
                PadLeft = field == "PadLeft";
                PadRight = !PadLeft;
            }

            return true;
        }
    }
}
