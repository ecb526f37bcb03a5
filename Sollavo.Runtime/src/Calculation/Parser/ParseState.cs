using System;
using System.Collections.Generic;

namespace Sollavo.Runtime.Calculation.Parser
{
    /// <summary>
    /// This holds the scan cursor over the formula text. It keeps Remaining equal to Text.Length -
    /// Position, and Current is '\0' once the text is used up.
    /// </summary>
    public class ParseState
    {
        public ParseState()
        {
        }

        public ParseState(string text)
        {
            Text = text;
            Position = 0;
            Remaining = text.Length;
        }

        public string Text { get; set; }
        public int Position { get; set; }
        public int Remaining { get; set; }
        public char Current { get; set; }

        public ParseFlags ParseFlags
        {
            get
            {
                // Until a flag set has been pushed, the flags are ParseFlags.Default.
                return _parseFlags != null ? _parseFlags.Peek() : ParseFlags.Default;
            }
        }

        public override string ToString()
        {
            // This shows only the text that has not been scanned yet.
            return "ParseState: " + Text.Substring(Position);
        }

        /// <summary>
        /// This restores an earlier position for backtracking. Current is reloaded from the text,
        /// or set to '\0' when the position is at or past the end.
        /// </summary>
        public void ReturnTo(int position)
        {
            Position = position;
            Remaining = Text.Length - Position;
            if (Remaining > 0)
            {
                Current = Text[Position];
            }
            else
            {
                Current = '\0';
            }
        }

        /// <summary>
        /// Start at the beginning and skip any leading white space. Should be called one time, immediately after construction.
        /// </summary>
        /// <returns>True if there is still text</returns>
        public bool Start()
        {
            Remaining = Text.Length;
            Position = 0;
            while (Remaining > 0)
            {
                Current = Text[Position];
                switch (Current)
                {
                case ' ':
                case '\t':  // tab
                case '\n':  // new line
                case '\r':  // carriage return
                    break;
                default:
                    return true;
                }

                --Remaining;
                ++Position;
            }
            // The text was empty or all white space.
            Current = '\0';
            return false;
        }

        /// <summary>
        /// Skip past white space. This is applied before and after every single text match test.
        /// </summary>
        /// <param name="leaveSpaces">If true, space characters stop white space skipping. Other white space (tab, cr/lf) can be
        /// skipped.</param>
        /// <returns>True if there is still text</returns>
        public bool SkipWhite(bool leaveSpaces = false)
        {
            while (Remaining > 0)
            {
                {
                    Current = Text[Position];
                    // With leaveSpaces set, a space stops the skip while tab, CR and LF are still
                    // skipped. This lets callers treat a space as meaningful.
                    if (leaveSpaces && Current == ' ')
                    {
                        return true;
                    }
                    switch (Current)
                    {
                    case ' ':
                    case '\t':  // tab
                    case '\n':  // new line
                    case '\r':  // carriage return
                        break;
                    default:
                        return true;
                    }

                    --Remaining;
                    ++Position;
                }
            }
            Current = '\0';
            return false;
        }

        /// <summary>
        /// Use after successfully parsing a value. Consume those characters and then skip any white space.
        /// </summary>
        /// <param name="length">Length of value that matched</param>
        /// <returns>True if there are more characters</returns>
        public bool ConsumeThenSkipWhite(int length)
        {
            // A length larger than what is left is ignored, and the position stays put, but white
            // space is still skipped.
            if (Remaining >= length)
            {
                Remaining -= length;
                Position += length;
            }
            return SkipWhite();
        }

        public bool SkipWhiteConsumeThenSkipWhite(char c)
        {
            // White space before the character is skipped first. When the character does not
            // match, the position stays after that skip and false is returned.
            if (SkipWhite() && Current == c)
            {
                Remaining--;
                Position++;
                return SkipWhite();
            }
            return false;
        }

        /// <summary>
        /// Use after successfully matching one of the supported operators.
        /// Consume the character and then skip any white space after it.
        /// </summary>
        /// <param name="c">The matching character</param>
        /// <returns>True if there are more characters</returns>
        public bool ConsumeThenSkipWhite(char c)
        {
            if (Remaining > 0 && Current == c)
            {
                Remaining--;
                Position++;
                return SkipWhite();
            }

            // On a mismatch the position is not moved, and Current is the character at that position.
            Current = Remaining > 0 ? Text[Position] : '\0';
            return false;
        }

        /// <summary>
        /// Use after matching a specific symbol or literal.
        /// Consume the string and then skip any white space after it.
        /// </summary>
        /// <param name="txt">The matching string</param>
        /// <param name="comparisonType">String comparison type for StartsWith method.</param>
        /// <returns>True if there are more characters</returns>
        public bool ConsumeMatching(string txt, StringComparison comparisonType)
        {
            // The match is tried on the rest of the text from Position. On a match, Current is
            // updated to the next character.
            if (Text.Substring(Position).StartsWith(txt, comparisonType))
            {
                int len = txt.Length;
                Remaining -= len;
                Position += len;
                Current = Remaining > 0 ? Text[Position] : '\0';
                return true;
            }
            return false;
        }

        /// <summary>
        /// Consume the character and then skip to the first character after it that is NOT white space.
        /// </summary>
        /// <returns>True if there are more characters</returns>
        public bool AdvanceNextNonWhite()
        {
            // This steps past the current character without checking it, so the caller must know
            // there is a character left.
            --Remaining;
            ++Position;
            while (Remaining > 0)
            {
                Current = Text[Position];
                switch (Current)
                {
                case ' ':
                case '\t':  // tab
                case '\n':  // new line
                case '\r':  // carriage return
                    break;
                default:
                    return true;
                }

                --Remaining;
                ++Position;
            }
            Current = '\0';
            return false;
        }

        /// <summary>
        /// Just advanve and return the character
        /// </summary>
        /// <returns>Next character in the sequence, or '\u0000' if the sequence is complete.</returns>
        public char Advance()
        {
            --Remaining;
            ++Position;
            Current = Remaining > 0 ? Text[Position] : '\0';
            return Current;
        }

        public char LookAhead()
        {
            // This returns the character after Current, or '\0' when Current is the last
            // character.
            return Remaining > 1 ? Text[Position+1] : '\0';
        }

        public Stack<ParseFlags> _parseFlags;

        public void PushParseFlags(ParseFlags newFlags)
        {
            // Changing the default hi-level parser behavior when desired (e.g. LOV validation parser treats numbers
            // as strings so that they can take optional part number references as part of the value).
            if (_parseFlags == null)
            {
                _parseFlags = new Stack<ParseFlags>();
                // Default sits at the bottom so that the flags after the last pop are
                // ParseFlags.Default again.
                _parseFlags.Push(ParseFlags.Default);
            }

            // New flags are combined with the flags already in effect, so nested pushes add to the
            // outer flags. Popping brings back the outer set.
            _parseFlags.Push(newFlags | ParseFlags);
        }

        public void PopParseFlags()
        {
            // Every pop must match an earlier push.
            _parseFlags.Pop();
        }
    }
}
