/*
 * Defines byte-array records, identified by a string id, that ChangeKey can rename in place. The
 * subclasses differ only in their data access settings. BinaryData takes the attribute defaults,
 * UnversionedBinaryData turns versioning off and prefers the cache, and GenericBinaryData carries
 * no attribute.
 */
using Sollavo.Core.Collections;

namespace Sollavo.Core.Data.Accessor
{
	public abstract class BinaryDataBase : IBinaryData, ISupportsKeyChange<string>
	{
		public BinaryDataBase(string id, byte[] bytes)
		{
			Id = id;
			Bytes = bytes;
		}

		public string Id { get; private set; }
		public byte[] Bytes { get; private set; }

		public void ChangeKey(string newKey)
		{
			Id = newKey;
		}
	}

	[DataAccess(null)]
	public class BinaryData : BinaryDataBase
	{
		public BinaryData(string id, byte[] bytes) : base(id, bytes)
		{
		}
	}

	[DataAccess(null, UseVersioning = false, PreferCache = true)]
	public class UnversionedBinaryData : BinaryDataBase
	{
		public UnversionedBinaryData(string id, byte[] bytes) : base(id, bytes)
		{
		}
	}

	public class GenericBinaryData : BinaryDataBase
	{
		public GenericBinaryData(string id, byte[] bytes) : base(id, bytes) { }
	}
}
