/*
 * A base type converter whose overloads also receive the owning IMetadata. By default every
 * overload refuses or returns null, so subclasses override only the conversions they support.
 */
namespace Sollavo.Metadata;

using System;
using System.ComponentModel;

public abstract class MetadataTypeConverter : TypeConverter
{
    public virtual bool CanConvertFrom(Type sourceType, IMetadata metadata)
    {
        return false;
    }

    public virtual bool CanConvertTo(Type type, IMetadata metadata)
    {
        return false;
    }

    public virtual object ConvertFrom(object value, IMetadata metadata)
    {
        return null;
    }

    public virtual object ConvertTo(object value, Type outputType, IMetadata metadata)
    {
        return null;
    }
}
