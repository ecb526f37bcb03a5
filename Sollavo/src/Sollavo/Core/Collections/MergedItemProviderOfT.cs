/*
 * Presents a primary and a secondary item provider as one, and the primary wins on shared keys.
 * Items streams the primary while recording its keys, then streams the secondary without those
 * keys. Lookups try the primary first and new items go to the primary. Re-keys and deletes go to
 * both providers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Core.Collections
{
	/// <summary>
	/// Two item providers seen as one: an item in the primary hides the secondary's item with the
	/// same key. New items go into the primary; deletes and key changes apply to both.
	/// </summary>
	public class MergedItemProvider<TKey, TItem> : IItemProvider<TKey, TItem>
		where TKey : IComparable<TKey>, IEquatable<TKey>
		where TItem : class, IIdentifiable<TKey>
	{
		private readonly IItemProvider<TKey, TItem> _primary;
		private readonly IItemProvider<TKey, TItem> _secondary;

		public MergedItemProvider(IItemProvider<TKey, TItem> primary, IItemProvider<TKey, TItem> secondary)
		{
			_primary = primary ?? throw new ArgumentNullException(nameof(primary));
			_secondary = secondary ?? throw new ArgumentNullException(nameof(secondary));
		}

		/// <summary>
		/// Enumerates the merged items on every call instead of adding the two counts, which would
		/// count shared keys twice.
		/// </summary>
		public int Count => Items.Count();

		public IEnumerable<TItem> Items
		{
			get
			{
				var keys = new HashSet<TKey>();
				foreach (var item in _primary.Items)
				{
					keys.Add(item.Id);
					yield return item;
				}
				foreach (var item in _secondary.Items)
				{
					if (!keys.Contains(item.Id))
						yield return item;
				}
			}
		}

		public IEnumerable<TItem> SortedItems => Items.OrderBy(i => i.Id);

		public TItem GetItem(TKey key)
		{
			// The class constraint makes null mean "missing", so a null from the primary falls
			// through to the secondary.
			return _primary.GetItem(key) ?? _secondary.GetItem(key);
		}

		public TItem GetOrCreateItem(TKey key, out bool created)
		{
			var item = GetItem(key);
			if (item != null)
			{
				created = false;
				return item;
			}
			return _primary.GetOrCreateItem(key, out created);
		}

		public bool ChangeKey(TKey oldKey, TKey newKey)
		{
			// Both calls always run. A key held by both providers is moved in each, and the result
			// is true if either one moved it.
			var inPrimary = _primary.ChangeKey(oldKey, newKey);
			var inSecondary = _secondary.ChangeKey(oldKey, newKey);
			return inPrimary || inSecondary;
		}

		public bool Delete(TKey key)
		{
			// Deleting a key held by both removes it from both, so the secondary item is not
			// exposed afterwards.
			var inPrimary = _primary.Delete(key);
			var inSecondary = _secondary.Delete(key);
			return inPrimary || inSecondary;
		}

		public bool IsReadOnly => _primary.IsReadOnly;
	}
}
