/*
 * Joins a form display name and an optional nickname into a tab title "name:nick", and splits such
 * a title apart again. IFormExtensions calls the static pair directly, while WPF bindings get only
 * the joining direction through IMultiValueConverter.
 */
using Sollavo.Core;
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Data;

namespace Sollavo.Infrastructure.Taxes
{
    /// <summary>
    /// Displays a tab header whose form name is indicated by the TabName variable in the form optionally followed by a colon and a nickname. 
    /// </summary>
    public class FormTabNameConverter : IMultiValueConverter
    {
        /// <summary>
        /// Both groups are greedy, so the split falls at the last colon: "A:B:C" gives display name
        /// "A:B" and nickname "C".
        /// </summary>
        private static readonly Regex _parser = new Regex(@"(.*):(.*)", RegexOptions.Compiled, Constants.RegexTimeout);

        #region IMultiValueConverter Members

        public static string Convert(string displayName, string nickName)
        {
            // A null or empty nickname returns the display name alone, with no trailing colon.
            if (!string.IsNullOrEmpty(nickName))
            {
                return displayName + ":" + nickName;
            }

            return displayName;
        }

        public static void ConvertBack(string formTabName, out string displayName, out string nickName)
        {
            Match match = _parser.Match(formTabName);
            if (match.Success)
            {
                displayName = match.Groups[1].ToString();
                nickName = match.Groups[2].ToString();
            }
            else
            {
                // A title with no colon is all display name, and the nickname is empty.
                displayName = formTabName;
                nickName = string.Empty;
            }
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // values[0] must be non-null. A values[1] that is not a string counts as no nickname.
            var tabName = values[0].ToString();
            var nickName = values[1] as string;
            return Convert(tabName, nickName);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
