using System;
using System.Collections.Generic;

namespace Sollavo.Core.Collections
{
	/// <summary>
	/// The changes made to an item provider: deletions and key changes, then the items whose
	/// contents changed (or that are new).
	/// </summary>
	public interface IItemProviderDelta<TKey, TItemDelta>
		where TKey : IComparable<TKey>, IEquatable<TKey>
		where TItemDelta : IIdentifiable<TKey>
	{
		IEnumerable<ItemProviderCollectionChange<TKey>> CollectionChanges { get; }

		IItemProvider<TKey, TItemDelta> Updates { get; }
	}
}
