/*
 * Converts a bound width by adding a fixed 25 units and subtracts them again on the way back, so
 * 100 becomes 125 and returns to 100. The incoming value must be a boxed double, or the cast
 * throws.
 */
using System;
using System.Windows.Data;

namespace Sollavo.Runtime.Controls.LorviLin
{
    internal class WidthForCellValueListComboBoxConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // add enough for the button
            return (double)value + _extra;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // subtract enough for the button
            return (double)value - _extra;
        }

        private double _extra = 25d;
    }
}
