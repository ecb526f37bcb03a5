/*
 * A binding converter that shows zero-based numbers as one-based: Convert adds one and ConvertBack
 * subtracts one. A boxed int or an integer string is accepted; anything else, including null,
 * yields null. The result is a string when the target type is string, otherwise a nullable int.
 * For example, 0 becomes 1, and "4" becomes "5" for a string target.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Sollavo.Taxes.UI
{
    internal class ZeroToOneIndexedConverter : IValueConverter
    {
        #region members

        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int? changedValue = value as int?;
            if (changedValue == null)
            {
                int result;
                if (int.TryParse(value as string, out result))
                {
                    changedValue = result;
                }
                else
                {
                    return null;
                }
            }

            changedValue = changedValue + 1;

            return targetType == typeof(string) ? changedValue.ToString() : changedValue;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int? changedValue = value as int?;
            if (changedValue == null)
            {
                int result;
                if (int.TryParse(value as string, out result))
                {
                    changedValue = result;
                }
                else
                {
                    return null;
                }
            }

            changedValue = changedValue - 1;

            return targetType == typeof(string) ? changedValue.ToString() : changedValue;
        }

        #endregion members
    }
}
