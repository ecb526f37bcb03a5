/*
 * Multi-value converter that shows an element only in one edit display mode. The first bound value
 * is the EditDisplayMode and the second must be a CellElement; the converter parameter picks the
 * mode. Any malformed input yields Collapsed, and converting back throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;

namespace Sollavo.Runtime.Controls.Spreadsheet
{

    public class DisplayModeVisbilityConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value.Length != 2 || value[0] == null || value[1] == null ) { return Visibility.Collapsed; }

            string mode = parameter as string;
            // The parameter has to be set in XAML, as "E" or "R"; a blank or missing parameter
            // collapses the element.
            if (string.IsNullOrWhiteSpace(mode)) { return Visibility.Collapsed; }
            
            if (!(value[0] is EditDisplayMode)) { return  Visibility.Collapsed; }
            EditDisplayMode displayMode = (EditDisplayMode)value[0];

            // must be part of a cell for the value to be visible, otherwise it should never be visible
            if (!(value[1] is CellElement)) { return Visibility.Collapsed; }

            // For example, "E" with Edit gives Visible and "R" with Selection gives Visible, while
            // "E" with Selection falls through to Collapsed.
            switch (mode)
            {
                case "E":
                    if (displayMode == EditDisplayMode.Edit) { return Visibility.Visible; }
                    break;
                case "R":
                    if (displayMode == EditDisplayMode.Selection) { return Visibility.Visible; }
                    break;
                default:
                    // an invalid mode, we'll never display anything
                    return Visibility.Collapsed;
            }

            return Visibility.Collapsed;
        }

        /// <summary>
        /// Not yet implemented
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
