/*
 * Converts an int OpenType weight, such as 400 or 700, into a WPF FontWeight. Null or a value that
 * is not an int gives Normal, and converting back throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Sollavo.Runtime.Controls.Spreadsheet
{
    public class OpenTypeWeightToWeight : IValueConverter
    {
        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var inputValue = value as int?;
            if (inputValue == null ) { return FontWeights.Normal; }

            // FontWeight.FromOpenTypeWeight accepts 1 through 999 and throws for values outside
            // that range.
            return FontWeight.FromOpenTypeWeight(inputValue.Value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) { throw new NotImplementedException(); }
        #endregion
    }
}
