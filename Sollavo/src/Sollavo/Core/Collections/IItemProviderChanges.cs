using System;

namespace Sollavo.Core.Collections
{
	/// <summary>
	/// Notifications of the changes to an item provider.
	/// </summary>
	public interface IItemProviderChanges<TKey, TItem>
	{
		IObservable<TItem> ItemsAdded { get; }

		IObservable<TKey> ItemsDeleted { get; }

		IObservable<TItem> ItemsModified { get; }

		/// <summary>
		/// Old key, then new key.
		/// </summary>
		IObservable<Tuple<TKey, TKey>> KeyChanges { get; }

		/// <summary>
		/// Whether changes are reported; while false no notification is sent.
		/// </summary>
		bool Enabled { get; set; }
	}
}
