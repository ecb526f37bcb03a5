using System;

namespace Sollavo.Core.Collections.Serialization
{
	/// <summary>
	/// Reads items into an item provider, creating each one under its key.
	/// </summary>
	public interface IIdentifiableItemReader<TKey, TItem>
		where TKey : IComparable<TKey>, IEquatable<TKey>
		where TItem : IIdentifiable<TKey>
	{
		void Read(IItemProvider<TKey, TItem> items);
	}
}
