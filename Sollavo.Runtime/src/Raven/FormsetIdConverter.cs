/*
 * Lets the Raven client store FormsetId values as strings: only FormsetId is accepted, it is
 * written as the tag followed by its Id, and it is read back through FormsetId.Parse.
 */
using Raven.Client.Converters;
using System;

using Sollavo.Runtime.Structure.Forms.Client;

namespace Sollavo.Runtime.Raven
{
    public class FormsetIdConverter : ITypeConverter
    {
        public bool CanConvertFrom(Type sourceType)
        {
            return sourceType == typeof(FormsetId);
        }

        public string ConvertFrom(string tag, object value, bool allowNull)
        {
            return tag + (value as FormsetId).Id;
        }

        public object ConvertTo(string value)
        {
            return FormsetId.Parse(value);
        }
    }
}
