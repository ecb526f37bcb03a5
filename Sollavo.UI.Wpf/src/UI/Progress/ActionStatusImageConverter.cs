/*
 * Maps an OperationStatus to the relative path of a small status image for a one-way WPF binding;
 * converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Sollavo.UI.Wpf.UI.Progress
{
    public class ActionStatusImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast throws if the bound value is null or is not an OperationStatus.
            var status = (OperationStatus) value;
            switch (status)
            {
                case OperationStatus.InProgress:
                    return @"..\..\Images\InProgress_Small.png";
                case OperationStatus.CompletedSuccessfully:
                    return @"..\..\Images\Check_Small.png";
                // Errors and a user cancel share the exclamation image.
                case OperationStatus.CompletedWithErrors:
                case OperationStatus.CanceledByUser:
                    return @"..\..\Images\Exclamation_Small.png";
                // Every other status, NotStarted included, yields null, so no image is shown.
                default:
                    return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
