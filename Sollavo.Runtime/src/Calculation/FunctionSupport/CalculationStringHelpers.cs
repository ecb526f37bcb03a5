using System;
using System.Text;

namespace Sollavo.Runtime.Calculation.FunctionSupport
{
    public static class CalculationStringHelpers
    {
        public static string ExpandRangeString(string input, bool processWithEfilePrefix)
        {
            if (string.IsNullOrEmpty(input)) return string.Empty;

            var outString = new StringBuilder();

            string effectiveInput = input;

            // The two-letter prefix is case-sensitive except for the listed spellings; any other
            // start leaves the input untouched and turns off the leading "b" rule.
            if (processWithEfilePrefix)
            {
                string efilePrefix = string.Empty;
                var specialMode = true;
                string prefix = (effectiveInput.Length >= 2) ? effectiveInput.Substring(0, 2) : string.Empty;
                if (prefix.Equals("AN") || prefix.Equals("An"))
                {
                    effectiveInput = effectiveInput.Substring(2);
                    efilePrefix = "A-Za-z0-9";
                }
                else if (prefix.Equals("Ab"))
                {
                    effectiveInput = effectiveInput.Substring(2);
                    efilePrefix = "A-Za-z";
                }
                else if (prefix.Equals("Nb"))
                {
                    effectiveInput = effectiveInput.Substring(2);
                    efilePrefix = "-0-9";
                }
                else if (prefix.Equals("NA") || prefix.Equals("Na"))
                {
                    effectiveInput = effectiveInput.Substring(2);
                    // This range runs from the space up to '-' and then from char 127 to char 159,
                    // written in the same "X-Y" form that the loop below expands.
                    efilePrefix = " --" + (char)127 + "-" + (char)159;
                }
                else
                {
                    efilePrefix = string.Empty;
                    specialMode = false;
                }

                if (specialMode)
                {
                    // A leading 'b' or 'B' right after a prefix stands for a space, so "Abb"
                    // becomes "A-Za-z" followed by a space.
                    if (!string.IsNullOrEmpty(effectiveInput) && effectiveInput.StartsWith("b", System.StringComparison.OrdinalIgnoreCase))
                    {
                        // Apply match all cases of 'b' 'B' with " "
                        effectiveInput = " " + effectiveInput.Substring(1);
                    }
                    // The prefix goes first so its ranges are expanded by the same loop as the
                    // rest of the input.
                    effectiveInput = efilePrefix + effectiveInput;
                }
            }

            int index = 0;
            int inputLength = effectiveInput.Length;
            char charTaken = (char)0;

            while (index < inputLength)
            {
                char curChar = effectiveInput[index];
                // A '-' with a pending character forms a range; a '-' at the start or right after
                // a finished range is copied as is.
                if (curChar == '-')
                {
                    ++index;
                    // we know the range character is taken, so we have to fill in that range

                    if (charTaken > (char)0)
                    {
                        // character appears, and we need them -- equivalent to "A-B"
                        if (index < inputLength)
                        {
                            char rangeTopChar = effectiveInput[index];
                            // A descending or equal pair such as "z-a" or "a-a" writes nothing,
                            // and both ends are dropped.
                            if (charTaken < rangeTopChar)
                            {
                                for (char stepChar = charTaken; stepChar <= rangeTopChar; ++stepChar)
                                    outString.Append(stepChar);
                            }
                            ++index;
                        }
                        else
                        {
                            // hit the end, but output the character and the break
                            outString.Append(charTaken);
                            outString.Append('-');
                        }

                        // The pending character is used up by the range, so "a-c-e" gives "abc-e"
                        // and not a chained range.
                        charTaken = (char)0;
                    }
                    else
                    {
                        // range indicator is NOT taken, so simply add to the output
                        outString.Append('-');
                    }
                }
                else
                {
                    if (charTaken > (char)0)
                    {
                        // just add the last character that never got a chance
                        outString.Append(charTaken);
                    }

                    charTaken = curChar;
                    ++index;
                }
            }

            // final remaining character if one is present
            if (charTaken > (char)0)
                outString.Append(charTaken);

            return outString.ToString();
        }

        /// <summary>
        /// Gives back only chunk number chunkNumber (counting from 1) by walking every earlier
        /// chunk, because each chunk's end depends on the ones before it. A chunkNumber of zero or
        /// less gives an empty string.
        /// </summary>
        public static string ChunkString(int chunkNumber, string text, int chunkSize, bool returnBreak = false)
        {
            int offset = 0;
            int chunkCounter = chunkNumber;
            string result = string.Empty;
            int textLength = text.Length;

            while (chunkCounter > 0)
            {
                --chunkCounter;

                var currentOffset = offset;
                offset += chunkSize;

                // With returnBreak a newline inside the window ends the chunk early, and the
                // newline itself is skipped further down.
                if (returnBreak)
                {
                    // handle "force over the end"
                    var test = Math.Min(currentOffset, textLength);
                    var end = Math.Min(offset, textLength);
                    for (int index = test; index < end; ++index)
                    {
                        if (text[index] == '\n')
                        {
                            offset = index;
                            break;
                        }
                    }
                }

                var clampOffset = Math.Min(offset, textLength);
                offset = clampOffset;

                // unlikely
                if (currentOffset >= textLength)
                {
                    result = string.Empty;
                    break;
                }

                // Only a full window that was not cut by a newline is pulled back to the last
                // space, so that words and numbers are not split.
                if (offset == currentOffset + chunkSize)
                {
                    // full chunk taken without a line break, let's try to see if we can back off to an extender (BACK OFF of a space char)
                    if (clampOffset < textLength)
                    {
                        // back off to the space so we don't split up numbers weirdly
                        while (clampOffset > currentOffset)
                        {
                            // The index starts at the first character past the window, so a space
                            // right after the window keeps the whole window.
                            if (text[clampOffset] == ' ')
                                break;
                            --clampOffset;
                        }
                    }

                    // When no space is found the chunk is cut hard at chunkSize.
                    if (clampOffset > currentOffset)
                    {
                        offset = clampOffset;
                    }
                }

                // remove trailing spaces first
                // catch the case were we BACK off and go past 'currentOffset', the situation is when we have
                // chopped a chunk down to where it becomes the empty string...
                while (offset > currentOffset && text[offset - 1] == ' ')
                    --offset;

                // Example: "12 345 678" with size 5 gives chunk 1 "12", chunk 2 "345", chunk 3
                // "678".
                result = text.Substring(currentOffset, offset - currentOffset);
                if (returnBreak && offset < textLength && text[offset] == '\n')
                    offset++; // skip the ending break
                else
                    while (offset < textLength && text[offset] == ' ')
                        ++offset;  // skip the spaces that follow the chunk
            }
            return result;
        }

        /// <summary>
        /// Text longer than length is cut from the end; shorter text is padded only for AtBeginning
        /// or AtEnd. Any other location gives the text back unchanged and shorter than length.
        /// </summary>
        public static string FixLength(string text, int length, char padChar, PadLocation padLocation)
        {
            string effectiveText = text;
            if (effectiveText.Length > length)
                return effectiveText.Substring(0, length);

            if (effectiveText.Length < length)
            {
                int remainingCharacters = length - text.Length;
                switch (padLocation)
                {
                    case PadLocation.AtBeginning:
                        effectiveText = new string(padChar, remainingCharacters) + text;
                        break;

                    case PadLocation.AtEnd:
                        effectiveText = text + new string(padChar, remainingCharacters);
                        break;
                    default:
                        break;
                }
            }
            return effectiveText;
        }
    }
}
