// A stand-in for ITypeConverter (RavenDB client library, which no registry here serves).
using System;

namespace Raven.Client.Converters
{
    /// <summary>
    /// Turns an identity value of some type into a document id (tag plus value) and back.
    /// </summary>
    public interface ITypeConverter
    {
        bool CanConvertFrom(Type sourceType);

        string ConvertFrom(string tag, object value, bool allowNull);

        object ConvertTo(string value);
    }
}
