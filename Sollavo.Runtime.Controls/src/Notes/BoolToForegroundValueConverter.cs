/*
 * Maps a bool to a system text brush for one-way bindings; ConvertBack returns null.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Sollavo.Runtime.Controls.Notes
{
    /// <summary>
    /// Converts bool to read-only foreground.
    /// </summary>
    public class BoolToForegroundValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // false gives the window text brush and true the gray text brush; a non-bool value
            // makes the unboxing cast throw.
            if (!(bool)value)
                return SystemColors.WindowTextBrush;
            else
                return SystemColors.GrayTextBrush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
