/*
 * Adapts an item provider to other key and item types by giving the three mapping functions to the
 * abstract hooks of ItemProviderAdapter, so no subclass is needed for each mapping. Outer keys are
 * unwrapped before every lookup, create, re-key or delete, and inner items are wrapped again on
 * each read.
 */
using System;

namespace Sollavo.Core.Collections
{
	/// <summary>
	/// Shows an item provider under other keys and item types, mapped by the given functions.
	/// </summary>
	public class DelegatedItemProviderAdapter<TSrcKey, TDestKey, TSrcItem, TDestItem> : ItemProviderAdapter<TSrcKey, TDestKey, TSrcItem, TDestItem>
		where TSrcKey : IComparable<TSrcKey>, IEquatable<TSrcKey>
		where TDestKey : IComparable<TDestKey>, IEquatable<TDestKey>
		where TSrcItem : class, IIdentifiable<TSrcKey>
		where TDestItem : IIdentifiable<TDestKey>
	{
		private readonly Func<TSrcItem, TDestItem> _wrapItem;
		private readonly Func<TSrcKey, TDestKey> _wrapKey;
		private readonly Func<TDestKey, TSrcKey> _unWrapKey;

		/// <summary>
		/// All four arguments are required. Source is checked inside the base call because the base
		/// constructor only assigns it. unWrapKey should map an outer key back to the inner key
		/// that wrapKey produced it from; otherwise a key from one call will not find its item in
		/// the next.
		/// </summary>
		public DelegatedItemProviderAdapter(IItemProvider<TSrcKey, TSrcItem> source, Func<TSrcItem, TDestItem> wrapItem,
			Func<TSrcKey, TDestKey> wrapKey, Func<TDestKey, TSrcKey> unWrapKey)
			: base(source ?? throw new ArgumentNullException(nameof(source)))
		{
			_wrapItem = wrapItem ?? throw new ArgumentNullException(nameof(wrapItem));
			_wrapKey = wrapKey ?? throw new ArgumentNullException(nameof(wrapKey));
			_unWrapKey = unWrapKey ?? throw new ArgumentNullException(nameof(unWrapKey));
		}

		protected override TDestItem WrapItem(TSrcItem innerItem) => _wrapItem(innerItem);

		protected override TDestKey WrapKey(TSrcKey innerKey) => _wrapKey(innerKey);

		protected override TSrcKey UnWrapKey(TDestKey outerKey) => _unWrapKey(outerKey);
	}
}
