using System.Reflection;
using SOLLAVO.Core.Common.Entities.Metadata;

namespace SOLLAVO.Core
{
    /// <summary>MetadataAttributes.GetMyAttribute as the extension method that the callers use.</summary>
    public static class MetadataExtensions
    {
        public static T GetMyAttribute<T>(this MemberInfo member) where T : class
        {
            return MetadataAttributes.GetMyAttribute<T>(member);
        }
    }
}
