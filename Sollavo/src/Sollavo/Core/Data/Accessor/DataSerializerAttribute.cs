using System;

namespace Sollavo.Core.Data.Accessor
{
    /// <summary>
    /// Names a type that the marked serializer handles; a serializer may carry several.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class DataSerializerAttribute : Attribute, IDataSerializerMetadata
    {
        public DataSerializerAttribute(Type targetType)
        {
            TargetType = targetType;
        }

        public Type TargetType { get; private set; }
    }
}
