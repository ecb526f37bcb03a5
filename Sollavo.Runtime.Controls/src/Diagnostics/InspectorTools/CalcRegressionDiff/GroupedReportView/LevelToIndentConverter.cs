/*
 * Turns an ExpandableDiffItem Level into a left margin of 15 units per level, so level 2 indents
 * by 30; the value must be a boxed int, and converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Sollavo.Runtime.Controls.Diagnostics.InspectorTools.CalcRegressionDiff.GroupedReportView
{
    internal class LevelToIndentConverter : IValueConverter
    {
        private const double IndentSize = 15.0;

        public object Convert(object o, Type type, object parameter, CultureInfo culture)
        {
            return new Thickness((int)o * IndentSize, 0, 0, 0);
        }

        public object ConvertBack(object o, Type type, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
