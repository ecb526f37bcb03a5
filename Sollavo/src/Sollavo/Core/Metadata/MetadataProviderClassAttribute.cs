/*
 * Assembly-level attribute, allowed more than once, that names a metadata provider type.
 */
using System;

namespace Sollavo.Core.Metadata
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class MetadataProviderClassAttribute : Attribute
    {
        public MetadataProviderClassAttribute(Type providerType)
        {
            ProviderType = providerType;
        }

        public Type ProviderType { get; private set; }
    }
}
