/*
 * Presents an item provider of stored descriptors as one of stored items, keyed by the same
 * variant ids. Keys pass through unchanged in both directions. Each descriptor fetched is wrapped
 * in a metadata-only stored item bound to the repository, so its saves and deletes reach that
 * repository.
 */
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Identity;
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage;
using Sollavo.Core.Values;
using System;

namespace Sollavo.Runtime.Structure.Generic.StoredItem.MetadataOnly
{

	public class StoredItemItemProviderMetadataOnlyAdapter<T, TId> : ItemProviderAdapter<Variant, Variant, IStoredItemDescriptor, IStoredItem<T>>
		where T : IMetadataItemProvider,
				  IIdentifiable<TId>
		where TId : IEquatable<TId>, IComparable<TId>
	{
		private readonly StoredItemMetadataOnlyRepository<T, TId> _repo;

		public StoredItemItemProviderMetadataOnlyAdapter(IItemProvider<Variant, IStoredItemDescriptor> inner, StoredItemMetadataOnlyRepository<T, TId> repo)
			: base(inner)
		{
			_repo = repo;
		}

		protected override IStoredItem<T> WrapItem(IStoredItemDescriptor innerItem)
		{
			return new StoredItemMetadataOnlyAdapter<T, TId>(innerItem, _repo);
		}

		protected override Variant WrapKey(Variant innerKey)
		{
			return innerKey;
		}

		protected override Variant UnWrapKey(Variant outerKey)
		{
			return outerKey;
		}
	}

}
