/*
 * Returns the Description attribute text of an enum value, or its name when the field has no
 * attributes. Only the first attribute is read.
 */
namespace Sollavo.Runtime.Printing.UI.Converters
{
  using System;
  using System.ComponentModel;

  public static class GetEnumDescription
  {
    public static string GetDescription(this Enum enumObj)
    {
      var fi = enumObj.GetType().GetField(enumObj.ToString());
      var attributes = fi.GetCustomAttributes(false);

      if (attributes.Length == 0)
      {
        return enumObj.ToString();
      }

      var attribute = attributes[0] as DescriptionAttribute;
      return attribute.Description;
    }
  }
}
