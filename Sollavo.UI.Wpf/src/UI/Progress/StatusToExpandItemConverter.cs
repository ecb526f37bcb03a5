/*
 * Converts an OperationStatus into true only for CompletedWithErrors, for binding whether an item
 * is expanded; converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Sollavo.UI.Wpf.UI.Progress
{
    public class StatusToExpandItemConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Throws if the value is null or not an OperationStatus.
            var status = (OperationStatus) value;
            return status == OperationStatus.CompletedWithErrors;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
