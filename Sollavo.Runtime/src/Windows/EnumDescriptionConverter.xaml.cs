/*
 * Converts an enum value to its text through ToDescription, and a string back to the target enum
 * type through FromDescription. Any other value passes through unchanged.
 */
using System;
using System.Windows.Data;

namespace Sollavo.Runtime.Windows
{
	/// <summary>
	/// Converts an enumeration value to/from its description
	/// </summary>
	public class EnumDescriptionConverter :	IValueConverter
	{
		public Object Convert	(Object 	value,
														 Type	  	targetType,
														 Object		parameter,
														 System.Globalization.CultureInfo  culture)
		{
			if (value == null || !value.GetType().IsEnum)
				return value;

			return ((Enum)value).ToDescription();
    }

    public Object ConvertBack(Object 	value, 
                              Type	  targetType, 
                              Object	parameter, 
                              System.Globalization.CultureInfo culture)
		{
			if (value == null || value.GetType() != typeof(string) || !targetType.IsEnum)
				return value;

			// FromDescription is called on a value of the target type, taken as the first value
			// that Enum.GetValues returns.
			return ((Enum)Enum.GetValues(targetType).GetValue(0)).FromDescription(value as string);
		}
	}
}
