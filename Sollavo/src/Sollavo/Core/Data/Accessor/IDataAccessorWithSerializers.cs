using System;

namespace Sollavo.Core.Data.Accessor
{
    /// <summary>
    /// An accessor that keeps records as bytes and turns objects into bytes with the serializers
    /// registered for their types.
    /// </summary>
    public interface IDataAccessorWithSerializers : IDataAccessor
    {
        void RegisterSerializer<T>(IDataSerializer serializer);
        void RegisterSerializer(IDataSerializer serializer, Type targetType);

        /// <summary>
        /// Registers the serializer for every type named by its DataSerializer attributes.
        /// </summary>
        void RegisterSerializer(IDataSerializer serializer);
    }
}
