namespace Sollavo.Core.Collections
{
	/// <summary>
	/// How a <see cref="LazyItemProvider{TKey,TItem,TTraits}" /> creates, re-keys and deletes its
	/// items.
	/// </summary>
	public interface IItemProviderTraits<in TKey, TItem>
	{
		TItem CreateItem(TKey key);

		void ChangeItemKey(TItem item, TKey newKey);

		void OnDeleteItem(TItem item);
	}
}
