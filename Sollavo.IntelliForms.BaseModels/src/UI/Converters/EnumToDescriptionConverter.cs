/*
 * Converts an enum value to display text taken from a DescriptionAttribute on its field;
 * conversion is one-way and ConvertBack throws.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Data;
using Sollavo.IntelliForms.BaseModels.Properties;

namespace Sollavo.IntelliForms.BaseModels.UI.Converters
{
  public class EnumToDescriptionConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // value must be an Enum, and any other type fails the cast.
      return GetEnumDescription((Enum) value);
    }

    [CanBeLocalized( false )]
    public static String GetEnumDescription(Enum enumObj)
    {
      var fi = enumObj.GetType().GetField(enumObj.ToString());

      // Only the first attribute is examined: no attributes yields the member name, and a first
      // attribute that is not a DescriptionAttribute yields an empty string.
      var attributes = fi.GetCustomAttributes(false);

      if (attributes.Length == 0)
        return enumObj.ToString();

      var attribute = attributes[0] as DescriptionAttribute;
      return attribute != null ? attribute.Description : String.Empty;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
