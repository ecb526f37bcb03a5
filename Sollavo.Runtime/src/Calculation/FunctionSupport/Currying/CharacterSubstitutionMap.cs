using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.FunctionSupport.Currying
{
    /// <summary>
    /// Maps characters to substitutes. Built in, an accented letter maps to its letter without the
    /// accent (the micro sign to u, unless excludeMu is set). SetSubstitutions adds a table of
    /// character/code pairs on top; ResetMap drops that table again.
    /// </summary>
    public class CharacterSubstitutionMap
    {
        private const char MicroSign = '\u00B5';

        private readonly bool _excludeMu;
        private readonly Dictionary<char, int> _substitutions = new Dictionary<char, int>();

        public CharacterSubstitutionMap(bool excludeMu)
        {
            _excludeMu = excludeMu;
        }

        public void ResetMap()
        {
            _substitutions.Clear();
        }

        /// <summary>
        /// Reads the table row by row: the first column holds the character (the first character
        /// of its text), the second its code. A row without a character or with a code that is
        /// not a number sets hasError and is skipped.
        /// </summary>
        public void SetSubstitutions(IMatrix<Variant> table, ref bool hasError)
        {
            MatrixRange range = table.Range;
            for (int row = range.Row1; row <= range.Row2; ++row)
            {
                Variant key = table.GetItem(MatrixPos.Create(row, range.Column1));
                Variant code = table.GetItem(MatrixPos.Create(row, range.Column1 + 1));
                string text = key == null ? null : key.AsString;
                if (string.IsNullOrEmpty(text) || code == null || !code.IsNumeric)
                {
                    hasError = true;
                    continue;
                }
                _substitutions[text[0]] = code.AsInt32;
            }
        }

        /// <summary>
        /// The code of each character: its table code when the table holds it (compared without
        /// case when ignoreCase is set), otherwise the code of its built-in substitute.
        /// </summary>
        public IEnumerable<int> MapToIntegers(string text, bool ignoreCase)
        {
            foreach (char c in text ?? string.Empty)
            {
                int code;
                if (TryGetSubstitution(c, ignoreCase, out code))
                {
                    yield return code;
                }
                else
                {
                    yield return MapCharacter(c);
                }
            }
        }

        public string MapToString(string text)
        {
            var sb = new StringBuilder((text ?? string.Empty).Length);
            foreach (char c in text ?? string.Empty)
            {
                int code;
                sb.Append(TryGetSubstitution(c, false, out code) ? (char)code : MapCharacter(c));
            }
            return sb.ToString();
        }

        private bool TryGetSubstitution(char c, bool ignoreCase, out int code)
        {
            if (_substitutions.TryGetValue(c, out code))
            {
                return true;
            }
            if (ignoreCase)
            {
                char upper = char.ToUpperInvariant(c);
                char lower = char.ToLowerInvariant(c);
                foreach (var pair in _substitutions.Where(p => char.ToUpperInvariant(p.Key) == upper || char.ToLowerInvariant(p.Key) == lower))
                {
                    code = pair.Value;
                    return true;
                }
            }
            return false;
        }

        private char MapCharacter(char c)
        {
            if (c == MicroSign)
            {
                return _excludeMu ? c : 'u';
            }
            if (c < 0x80)
            {
                return c;
            }
            string decomposed = c.ToString().Normalize(NormalizationForm.FormD);
            foreach (char d in decomposed)
            {
                if (CharUnicodeInfo.GetUnicodeCategory(d) != UnicodeCategory.NonSpacingMark)
                {
                    return d;
                }
            }
            return c;
        }
    }
}
