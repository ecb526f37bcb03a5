/*
 * Assembly-level attribute, allowed several times per assembly, that records one Type fixed at
 * construction since its setter is private.
 */
using System;

namespace Sollavo.IntelliForms.ProfileImports.Attributes
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class MetadataImportClassAttribute : Attribute
    {
        public MetadataImportClassAttribute(Type providerType)
        {
            ProviderType = providerType;
        }

        public Type ProviderType { get; private set; }
    }
}
