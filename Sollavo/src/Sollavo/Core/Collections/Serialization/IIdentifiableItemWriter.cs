using System;

namespace Sollavo.Core.Collections.Serialization
{
	/// <summary>
	/// Writes the items of an item provider, all of them or those that pass a filter.
	/// </summary>
	public interface IIdentifiableItemWriter<TKey, TItem>
		where TKey : IComparable<TKey>, IEquatable<TKey>
		where TItem : IIdentifiable<TKey>
	{
		void Write(IItemProvider<TKey, TItem> items);

		void Write(IItemProvider<TKey, TItem> items, Func<TItem, bool> filter);
	}
}
