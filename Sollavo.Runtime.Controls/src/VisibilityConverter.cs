/*
 * Two-way converter between bool and Visibility, with the same logic for both directions chosen by
 * the target type. Negate or a true bool parameter inverts the result; other target types or
 * mismatched value types yield UnsetValue.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Sollavo.Runtime.Controls
{
	public class VisibilityConverter : IValueConverter
	{


		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return ConvertInternal(value, targetType, parameter);
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return ConvertInternal(value, targetType, parameter);
		}

		public bool Negate { get; set; }

		object ConvertInternal(object value, Type targetType, object parameter)
		{
			if (targetType != typeof(bool) && targetType != typeof(Visibility))
				return DependencyProperty.UnsetValue;

			if (targetType == typeof(bool))
			{
				if (!(value is Visibility))
					return DependencyProperty.UnsetValue;

				// Only Visible counts as true; Hidden and Collapsed both become false.
				bool bResult = ((Visibility)value == Visibility.Visible);
				return (Negate || (parameter is bool && (bool)parameter)) ? !bResult : bResult;
			}
			else if (targetType == typeof(Visibility))
			{
				if (!(value is bool))
					return DependencyProperty.UnsetValue;

				// False maps to Hidden, not Collapsed, so the element keeps its layout space.
				var result = ((bool)value) ? Visibility.Visible : Visibility.Hidden;
				// Example: with Negate set, true gives Visible and then Hidden; false gives Hidden
				// and then Visible.
				return (Negate || (parameter is bool && (bool)parameter)) ? NegateVisibility(result) : result;
			}

			return DependencyProperty.UnsetValue;
		}

		Visibility NegateVisibility(Visibility baseValue)
		{
			switch (baseValue)
			{
				default:
				case Visibility.Visible:
					return Visibility.Hidden;

				case Visibility.Hidden:
				case Visibility.Collapsed:
					return Visibility.Visible;
			}
		}
	}
}
