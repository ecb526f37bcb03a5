namespace Sollavo.Runtime.Controls.Diagnostics.InspectorTools.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    /// <summary>
    /// Converts a nullable value to a true/false based on a bool input.
    /// </summary>
    public class NullToBoolConverter : IValueConverter
    {
        /// <summary>
        /// Converts a nullable value to a bool value
        /// </summary>
        /// <param name="value">Incoming value</param>
        /// <param name="targetType">Target type of the conversion</param>
        /// <param name="parameter">True/False conversion flag</param>
        /// <param name="culture">Incoming culture</param>
        /// <returns>true if value is not null; otherwise, false (This is reversed based upon the target bool input)</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // inverse
            bool acceptInversion = parameter != null && System.Convert.ToBoolean(parameter);

            // Test, then inverse, then return the result as an object, and boxed if needed
            return value != null ^ acceptInversion;
        }

        /// <summary>
        /// Converting back is not supported
        /// </summary>
        /// <param name="value">Incoming value</param>
        /// <param name="targetType">Target type of the conversion</param>
        /// <param name="parameter">Not currently used</param>
        /// <param name="culture">Incoming culture</param>
        /// <returns>Never returns</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter is one-way only, so bindings must not use TwoWay or OneWayToSource
            // mode with it.
            throw new NotSupportedException();
        }
    }
}
