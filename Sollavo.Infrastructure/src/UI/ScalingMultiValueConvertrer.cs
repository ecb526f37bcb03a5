using System;
using System.Globalization;
using System.Windows.Data;

namespace Sollavo.Infrastructure.UI
{
    // Converts values based on a scale factor. Since the ConvertBack method will break if the
    // value passed to it is NaN, it stashes the last scale factor that was passed to Convert
    // and uses it in the ConvertBack.
    public class ScalingMultiValueConvertrer : IMultiValueConverter
    {
        /// <summary>
        /// Shared by every binding that uses this converter instance.
        /// </summary>
        private double _lastScaleFactor;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            double convertValue = (double)values[0];
            // A NaN or zero scale counts as 1, so ConvertBack never divides by zero. For example,
            // 10 at scale 2 gives 20, and ConvertBack turns 20 into 10.
            _lastScaleFactor = (double.IsNaN((double)values[1]) || (double)values[1] == 0)
                              ? 1
                              : (double)values[1];
            return convertValue * _lastScaleFactor;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // The factor cached by the last Convert is returned with the unscaled value, so the
            // scale source receives it unchanged.
            return new object[] { ToUnscaledValue((double)value, _lastScaleFactor), _lastScaleFactor };
        }

        public static double ToUnscaledValue(double value, double scaleFactor)
        {
            return value / scaleFactor;
        }

        public static double ToScaledValue(double value, double scaleFactor)
        {
            return value * scaleFactor;
        }
    }
}
