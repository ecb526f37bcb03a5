using System;
using Sollavo.Core.IO;

namespace Sollavo.Core.Collections.Serialization
{
	/// <summary>
	/// Reads what <see cref="ItemProviderVariantWriterBase{TKey,TItem}" /> writes: a count, then
	/// for each item its key and its contents. Each item is got or created in the provider under
	/// its key and then filled by ReadItem.
	/// </summary>
	public abstract class ItemProviderVariantReaderBase<TKey, TItem> : IIdentifiableItemReader<TKey, TItem>
		where TKey : IComparable<TKey>, IEquatable<TKey>
		where TItem : IIdentifiable<TKey>
	{
		protected ItemProviderVariantReaderBase(IVariantReader reader)
		{
			Reader = reader ?? throw new ArgumentNullException(nameof(reader));
		}

		public IVariantReader Reader { get; }

		public abstract TKey ReadKey();

		public abstract void ReadItem(TItem item);

		public virtual void Read(IItemProvider<TKey, TItem> items)
		{
			var count = Reader.ReadInt();
			if (count < 0)
				throw new InvalidOperationException("An item list has a negative count.");

			for (var i = 0; i < count; i++)
			{
				var key = ReadKey();
				bool created;
				var item = items.GetOrCreateItem(key, out created);
				ReadItem(item);
			}
		}
	}
}
