using System;

namespace Sollavo.Core.Data.Accessor
{
    /// <summary>
    /// Turns a record into bytes and back; id is the record's primary key, for serializers that
    /// put it into the object they create.
    /// </summary>
    public interface IDataSerializer
    {
        byte[] Serialize(object obj);
        object Deserialize(byte[] bytes, Type type, string id = null);
    }
}
