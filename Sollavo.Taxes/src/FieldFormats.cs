/*
 * Converts phone numbers, EINs and display strings between raw and formatted text, and returns a
 * bool saying whether a conversion happened. Phone formatting accepts exactly ten digits. It also
 * strips formatting back out of inputs that are one character longer than a formatted number.
 * ConvertFormattedPhoneToDashesOnly reuses TryFormatPhone for the dashed style. PhoneWasFormatted
 * and EINWasFormatted only compare edit figures against the formatted lengths.
 */
using System;
using System.Text.RegularExpressions;
using Sollavo.Taxes;
using Sollavo.Core;

namespace Sollavo.Taxes
{
    public class FieldFormats
    {
        public static bool TryFormatPhone(string phone, out string formattedPhone, bool dashesOnly = false)
        {
            Regex parenthesesRegex = new Regex(@"\(\d{3}\)\s\d{3}\-\d{4}", RegexOptions.None, Constants.RegexTimeout);
            string parenthesesFormat = "({0}) {1}-{2}";
            Regex dashesRegex = new Regex(@"\d{3}\-\d{3}\-\d{4}", RegexOptions.None, Constants.RegexTimeout);
            string dashesFormat = "{0}-{1}-{2}";

            if (string.IsNullOrEmpty(phone))
            {
                formattedPhone = phone;
                return false;
            }

            // Only a 10-character string can pass, and then the unanchored \d{10} match covers the
            // whole string. For example, "5551234567" becomes "(555) 123-4567", or "555-123-4567"
            // with dashesOnly.
            bool formatted = phone.Length == 10 && new Regex(@"\d{10}", RegexOptions.None, Constants.RegexTimeout).IsMatch(phone);
            formattedPhone = formatted ? string.Format(dashesOnly ? dashesFormat : parenthesesFormat, phone.Substring(0, 3), phone.Substring(3, 3), phone.Substring(6, 4)) : phone;

            // A freshly formatted value is 12 or 14 characters long, so the checks below only act
            // on input that was passed through unchanged.
            if (dashesOnly)
            {
                // A 13-character input that contains a dashed number loses its dashes and spaces
                // and still reports true, so "555-123-45678" becomes "55512345678".
                if (formattedPhone.Length == 13 && dashesRegex.IsMatch(phone))
                {
                    formattedPhone = formattedPhone.Replace("-", "").Replace(" ", "");
                    formatted = true;
                }
            }
            else
            {
                // In the same way, a 15-character input that contains "(ddd) ddd-dddd" is
                // stripped, so "(555) 123-45678" becomes "55512345678".
                if (formattedPhone.Length == 15 && parenthesesRegex.IsMatch(phone))
                {
                    formattedPhone = formattedPhone.Replace("(", "").Replace(")", "").Replace("-", "").Replace(" ", "");
                    formatted = true;
                }
            }

            return formatted;
        }

        public static string ConvertFormattedPhoneToDashesOnly(string phone)
        { 
            var formattedPhone = phone;
            if (string.IsNullOrEmpty(phone))
            {
                return formattedPhone;
            }

            // Only text that contains a parenthesized number is rewritten. It is first reduced to
            // digits, so exactly ten digits give "555-123-4567" and any other digit count comes
            // back as bare digits.
            if (Regex.Match(phone, @"\((\d{3})\) (\d{3})-(\d{4})", RegexOptions.None, Constants.RegexTimeout).Success)
            {
                var unformattedPhone = Regex.Replace(phone, @"\D", string.Empty, RegexOptions.None, Constants.RegexTimeout);
                TryFormatPhone(unformattedPhone, out formattedPhone, true);
            }

            return formattedPhone;
        }

        /// <summary>
        /// 12 and 14 are the lengths of "555-123-4567" and "(555) 123-4567". The result is true
        /// only for the two offset and added or removed count combinations listed for the chosen
        /// style.
        /// </summary>
        public static bool PhoneWasFormatted(bool dashesOnly, int length, int offset, int addedLength, int removedLength)
        {
            if (dashesOnly)
            {
                return (length == 12 && offset == 10 && removedLength == 1) || (length == 12 && offset == 9 && addedLength == 1);
            }
            else
            {
                return (length == 14 && offset == 9 && addedLength == 1) || (length == 14 && offset == 10 && removedLength == 1);
            }
        }

        public static bool TryFormatEIN(string ein, out string formattedEIN)
        {
            string format = "{0}-{1}";

            if ((string.IsNullOrEmpty(ein)) || ein.Length != 9 || !new Regex(@"\d{9}", RegexOptions.None, Constants.RegexTimeout).IsMatch(ein))
            {
                formattedEIN = ein;
                return false;
            }

            // Splits the nine digits after the second one, so "123456789" becomes "12-3456789", a
            // length of 10 that EINWasFormatted checks for.
            formattedEIN = format.FormatWith(ein.Substring(0, 2), ein.Substring(2, 7));
            return true;
        }

        public static bool TryFormatDisplayStringLength(int length, out string formattedString, string original, string formatWith = "... ")
        {
            string format = "{0}" + formatWith;

            // A string exactly length characters long is still shortened. length must be at least
            // formatWith.Length, or Substring throws.
            if ((string.IsNullOrEmpty(original)) || original.Length < length)
            {
                formattedString = original;
                return false;
            }

            // Keeps length minus the suffix length characters, so length 10 turns "Quarterly
            // payroll" into "Quarte... ", 10 characters in total.
            formattedString = format.FormatWith(original.Substring(0, length - formatWith.Length));
            return true;
        }

        public static bool EINWasFormatted(int length, int offset, int addedLength)
        {
            return length == 10 && offset == 8 && addedLength == 1;
        }

    }
}
