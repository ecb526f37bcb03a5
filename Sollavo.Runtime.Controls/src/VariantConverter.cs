/*
 * Converts a Variant to a bool for Boolean targets and to its string form for any other target,
 * returning null for non-Variant input; ConvertBack wraps any value with Variant.CreateFromObject.
 */
using System;
using System.Windows.Data;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Controls
{
	public class VariantConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			Variant sValue = value as Variant;
			if (sValue == null)
				return null;
			switch (Type.GetTypeCode(targetType))
			{
				case TypeCode.Boolean:
					return sValue.AsBool;

				case TypeCode.String:
					return sValue.AsString;

				default:
					return sValue.AsString;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return Variant.CreateFromObject(value);
		}
	}
}
