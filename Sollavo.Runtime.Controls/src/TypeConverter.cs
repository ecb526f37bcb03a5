/*
 * Converts a bound value to the type given by the converter parameter, a Type or a type name
 * string, through Convert.ChangeType, and returns the original value when that conversion throws.
 */
using System;
using System.Windows.Data;

namespace Sollavo.Runtime.Controls
{
	public class TypeConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Null returns before the parameter is checked, so a null value never raises the type
			// exception.
			if (value == null) return null;

			Type desiredType = null;

			if (parameter is Type)
				desiredType = (Type)parameter;
			else if (parameter is string)
				desiredType = Type.GetType((string)parameter);

			if (desiredType == null) throw new ArgumentException("Parameter must be a type, or a fully qualified type name string.");

			try
			{
				return System.Convert.ChangeType(value, desiredType);
			}
			catch (Exception)
			{
				return value;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) { throw new NotSupportedException(); }

	}
}
