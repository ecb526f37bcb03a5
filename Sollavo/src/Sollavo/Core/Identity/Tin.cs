using System;
using System.Linq;

namespace Sollavo.Core.Identity
{
    /// <summary>
    /// A taxpayer identification number: nine digits, formatted by its type (an EIN as
    /// XX-XXXXXXX, the others as XXX-XX-XXXX). Parsing with TinType.None accepts either layout
    /// and keeps the one the input uses.
    /// </summary>
    [Serializable]
    public sealed class Tin
    {
        private Tin(string digits, TinType type)
        {
            Digits = digits;
            Type = type;
            FormattedValue = type == TinType.Ein
                ? digits.Substring(0, 2) + "-" + digits.Substring(2)
                : digits.Substring(0, 3) + "-" + digits.Substring(3, 2) + "-" + digits.Substring(5);
        }

        public string Digits { get; private set; }
        public TinType Type { get; private set; }
        public string FormattedValue { get; private set; }

        /// <summary>
        /// The input may hold digits, dashes and surrounding blanks only, and exactly nine digits.
        /// </summary>
        public static bool TryParse(string input, TinType tinType, bool throwIfError, out Tin tin)
        {
            tin = null;
            string text = (input ?? string.Empty).Trim();
            string digits = new string(text.Where(char.IsDigit).ToArray());
            if (digits.Length != 9 || text.Any(c => !char.IsDigit(c) && c != '-'))
            {
                if (throwIfError)
                {
                    throw new FormatException("'" + input + "' is not a taxpayer identification number.");
                }
                return false;
            }

            TinType type = tinType;
            if (type == TinType.None)
            {
                // Without a type, a dash after the second digit marks an EIN.
                type = text.IndexOf('-') == 2 ? TinType.Ein : TinType.Ssn;
            }
            tin = new Tin(digits, type);
            return true;
        }

        public override string ToString()
        {
            return FormattedValue;
        }
    }
}
