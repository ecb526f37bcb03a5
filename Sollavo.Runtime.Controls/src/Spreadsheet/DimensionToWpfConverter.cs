/*
 * One-way converter from a layout Dimension to its WpfUnits value. Any other input, including
 * null, yields the integer 12, and converting back throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Sollavo.Core.Layout;

namespace Sollavo.Runtime.Controls.Spreadsheet
{
    public class DimensionToWpfConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Dimension)) { return 12; }

            Dimension dimension = ((Dimension)value);
            return dimension.WpfUnits;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) { throw new NotImplementedException(); }
    }
}
