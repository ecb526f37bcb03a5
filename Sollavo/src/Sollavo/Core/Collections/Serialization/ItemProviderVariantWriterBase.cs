using System;
using System.Linq;
using Sollavo.Core.IO;

namespace Sollavo.Core.Collections.Serialization
{
	/// <summary>
	/// Writes the items of a provider in key order: a count, then for each item WriteKey and
	/// WriteItem.
	/// </summary>
	public abstract class ItemProviderVariantWriterBase<TKey, TItem> : IIdentifiableItemWriter<TKey, TItem>
		where TKey : IComparable<TKey>, IEquatable<TKey>
		where TItem : IIdentifiable<TKey>
	{
		protected ItemProviderVariantWriterBase(IVariantWriter writer)
		{
			Writer = writer ?? throw new ArgumentNullException(nameof(writer));
		}

		public IVariantWriter Writer { get; }

		public abstract void WriteKey(TKey key);

		public abstract void WriteItem(TItem item);

		public void Write(IItemProvider<TKey, TItem> items)
		{
			Write(items, null);
		}

		/// <summary>
		/// Only items that pass the filter are written, and the count counts only those.
		/// </summary>
		public virtual void Write(IItemProvider<TKey, TItem> items, Func<TItem, bool> filter)
		{
			var chosen = items.SortedItems.Where(item => filter == null || filter(item)).ToList();
			Writer.Write(chosen.Count);
			foreach (var item in chosen)
			{
				WriteKey(item.Id);
				WriteItem(item);
			}
		}
	}
}
