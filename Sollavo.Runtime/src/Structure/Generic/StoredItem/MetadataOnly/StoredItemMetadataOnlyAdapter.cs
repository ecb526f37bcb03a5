/*
 * A stored item whose whole content is its descriptor's metadata, with saves and deletes handed to
 * the owning repository.
 */
using Sollavo.Core;
using Sollavo.Core.Identity;
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage;
using Sollavo.Core.Values;
using System;

namespace Sollavo.Runtime.Structure.Generic.StoredItem.MetadataOnly
{
	public class StoredItemMetadataOnlyAdapter<T, TId> : IStoredItem<T>, IIdentifiable<Variant>
		where T : IMetadataItemProvider,
				  IIdentifiable<TId>
		where TId : IEquatable<TId>, IComparable<TId>
	{
		private readonly IStoredItemDescriptor _descriptor;
		private readonly StoredItemMetadataOnlyRepository<T, TId> _repo;

		public StoredItemMetadataOnlyAdapter(IStoredItemDescriptor descriptor, StoredItemMetadataOnlyRepository<T, TId> repo)
		{
			_descriptor = descriptor;
			_repo = repo;
		}

		public Variant Id
		{
			get { return _descriptor.Id; }

		}

		public IStoredItemDescriptor GetDescriptor()
		{
			return _descriptor;
		}

		public T Load()
		{
			var descriptor = GetDescriptor();
			object[] parameters = new object[] { descriptor.Id };

			// T must have a public constructor that takes the descriptor's id as its only
			// argument, or CreateInstance throws.
			var data = (T)Activator.CreateInstance(typeof(T), parameters);

			descriptor.Metadata.CopyTo(data.AsMetadata(), false);

			return data;
		}

		public void Save(T data)
		{			
			// The metadata is cleared before copying so keys absent from data don't survive.
			// UpdateDescriptor then stores the descriptor and writes the file unless the
			// repository is batching.
			_descriptor.Metadata.Clear();			
			_descriptor.Metadata.CopyFrom(data.MetadataValues);
			_repo.UpdateDescriptor(_descriptor);
		}

		public bool Delete()
		{
			return _repo.DeleteDescriptor(_descriptor);
		}
	}

}
