/*
 * Converts a comma-separated string such as "3,10,7" into a sequence of ints and joins such a
 * sequence back into the same form. Each piece is parsed with int.Parse, so spaces or non-numeric
 * text throw a FormatException.
 */
namespace Sollavo.Taxes.UI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;

    public class StringToIntsConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(IEnumerable<int>);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Select is lazy, so nothing is parsed, and no parse error is thrown, until the result
            // is enumerated.
            return ((string)value).Split(',').Select(s => int.Parse(s));
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // For the values 3, 10 and 7 this gives "3,10,7", with no spaces, which ConvertFrom
            // can read back.
            return string.Join(",", (IEnumerable<int>)value);
        }
    }
}
