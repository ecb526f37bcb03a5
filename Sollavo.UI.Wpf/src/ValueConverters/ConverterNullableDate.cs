/*
 * FileHelpers converter for nullable dates in the current culture's short date pattern. A null
 * date writes as an empty string.
 */
using System;
using System.Linq;

using FileHelpers;

namespace Sollavo.UI.Wpf.ValueConverters
{
    public class ConverterNullableDate : ConverterBase
    {
        private const string DateFormat = "d";

        public override object StringToField(string from)
        {
            // Text the IsNullOrEmpty extension accepts becomes null; other text must match the
            // pattern exactly, or ParseExact throws a FormatException.
            return from.IsNullOrEmpty() ? null : (DateTime?)DateTime.ParseExact(from, DateFormat, null);
        }

        public override string FieldToString(object from)
        {
            return from == null ? "" : ((DateTime?) from).Value.ToString(DateFormat);
        }
    }
}
