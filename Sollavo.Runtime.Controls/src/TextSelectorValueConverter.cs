/*
 * Maps an int or enum value to one of the '|'-separated options in the converter parameter; any
 * other value selects the first option.
 */
namespace Sollavo.Runtime.Controls
{
	public class TextSelectorValueConverter : System.Windows.Data.IValueConverter
	{
		public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			string[] options = parameter.ToString().Split('|');
			int optionNumber = (value is int || value is System.Enum) ? (int)value : 0;
			// With parameter "Off|On|Auto" and value 5, the index clamps to 2 and "Auto" is
			// returned.
			return options[System.Math.Min(optionNumber, options.Length - 1)];
		}
		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) { throw new System.NotSupportedException(); }
	}
}
