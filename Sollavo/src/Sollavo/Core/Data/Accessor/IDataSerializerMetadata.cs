using System;

namespace Sollavo.Core.Data.Accessor
{
    /// <summary>
    /// The type a serializer is registered for; derived types are served by it as well.
    /// </summary>
    public interface IDataSerializerMetadata
    {
        Type TargetType { get; }
    }
}
