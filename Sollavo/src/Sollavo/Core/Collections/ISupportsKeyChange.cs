namespace Sollavo.Core.Collections
{
	/// <summary>
	/// An item that can be given a new key in place; item providers call it when they re-key an
	/// item.
	/// </summary>
	public interface ISupportsKeyChange<in TKey>
	{
		void ChangeKey(TKey newKey);
	}
}
