/*
 * Identifies a stored item by a GUID plus its content type, both serialized as data members in
 * that order. Two ids are equal only when both parts are equal, and the hash mixes the same parts.
 * MetadataId gives the id with the same GUID and the Metadata content type. The Create overloads
 * fill in a new GUID, and the Null type when none is given.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Sollavo.Core
{
	[DebuggerDisplay("StorageId(Id:{Id} ContentType:{ContentType})")]
	[DataContract]
	public sealed class StorageId : IComparable<StorageId>, IEquatable<StorageId>
	{
		public StorageId()
		{
		}

		public StorageId(Guid id, ContentType type)
		{
			Id = id;
			ContentType = type;
		}

		[DataMember(Order = 1)]
		public Guid Id { get; set; }

		// Content Type
		[DataMember(Order = 2)]
		public ContentType ContentType { get; set; }

		public override bool Equals(object obj)
		{
			if (obj == null) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (obj.GetType() != typeof(StorageId)) return false;
			return Equals((StorageId)obj);
		}

		public int CompareTo(StorageId other)
		{
			// Orders by content type first, which compares names, with null types sorting first;
			// the Id only breaks ties.
			int res = Comparer<ContentType>.Default.Compare(ContentType, other.ContentType);
			return res == 0 ? StringComparer.OrdinalIgnoreCase.Compare(Id, other.Id) : res;
		}

		public bool Equals(StorageId other)
		{
			if (other == null) return false;

			if (ReferenceEquals(this, other)) return true;

			return Equals(other.ContentType, ContentType) && Equals(other.Id, Id);
		}

		public override int GetHashCode()
		{
			return (ContentType != null ? ContentType.GetHashCode() : 0) * 397 ^ Id.GetHashCode();
		}

		public StorageId MetadataId => new StorageId(Id, ContentType.MetadataType);

		public static StorageId Create(Guid id, ContentType contentType)
		{
			return new StorageId(id, contentType);
		}

		public static StorageId Create(ContentType contentType)
		{
			return new StorageId(Guid.NewGuid(), contentType);
		}

		public static StorageId Create()
		{
			return Create(Guid.NewGuid(), ContentType.Null);
		}
	}
}
