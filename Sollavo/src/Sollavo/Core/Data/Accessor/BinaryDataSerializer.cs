using System;

namespace Sollavo.Core.Data.Accessor
{
	/// <summary>
	/// Stores a binary record (BinaryData, UnversionedBinaryData, ...) as its bytes, and makes the
	/// requested record type from the bytes and the record's id when it is read back.
	/// </summary>
	[DataSerializer(typeof(IBinaryData))]
	public class BinaryDataSerializer : IDataSerializer
	{
		public byte[] Serialize(object obj)
		{
			return ((IBinaryData)obj).Bytes;
		}

		public object Deserialize(byte[] bytes, Type type, string id = null)
		{
			return Activator.CreateInstance(type, id, bytes);
		}
	}
}
