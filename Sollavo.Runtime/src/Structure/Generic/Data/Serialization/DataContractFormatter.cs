using System.IO;
using System.Runtime.Serialization;

namespace Sollavo.Runtime.Structure.Generic.Data.Serialization
{
    /// <summary>
    /// Writes and reads one object of type T as data contract XML.
    /// </summary>
    public class DataContractFormatter<T>
    {
        private readonly DataContractSerializer _serializer = new DataContractSerializer(typeof(T));

        public T Read(Stream stream)
        {
            return (T)_serializer.ReadObject(stream);
        }

        public void Write(Stream stream, T item)
        {
            _serializer.WriteObject(stream, item);
        }
    }
}
