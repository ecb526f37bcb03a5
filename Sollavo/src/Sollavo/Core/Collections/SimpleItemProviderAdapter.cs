/*
 * Adapts an item provider by mapping each source item through a caller-supplied function, while
 * keys pass through unchanged in both directions.
 */
using System;

namespace Sollavo.Core.Collections
{
	/// <summary>
	/// Shows an item provider's items wrapped by a function, under the same keys.
	/// </summary>
	public class SimpleItemProviderAdapter<TKey, TSrcItem, TDestItem> : ItemProviderAdapter<TKey, TKey, TSrcItem, TDestItem>
		where TKey : IComparable<TKey>, IEquatable<TKey>
		where TSrcItem : class, IIdentifiable<TKey>
		where TDestItem : IIdentifiable<TKey>
	{
		private readonly Func<TSrcItem, TDestItem> _wrap;

		/// <summary>
		/// Both arguments are checked for null, and source is checked before the base constructor
		/// receives it.
		/// </summary>
		public SimpleItemProviderAdapter(IItemProvider<TKey, TSrcItem> source, Func<TSrcItem, TDestItem> wrap)
			: base(source ?? throw new ArgumentNullException(nameof(source)))
		{
			_wrap = wrap ?? throw new ArgumentNullException(nameof(wrap));
		}

		protected override TDestItem WrapItem(TSrcItem innerItem) => _wrap(innerItem);

		protected override TKey WrapKey(TKey innerKey) => innerKey;

		protected override TKey UnWrapKey(TKey outerKey) => outerKey;
	}
}
