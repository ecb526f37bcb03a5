/*
 * Base for navigable child objects that carry metadata without allocating storage until it is
 * needed. The object acts as its own metadata provider while empty, reporting zero items and null
 * lookups, and creates a dictionary on the first GetOrCreateItem. Created values are tied to the
 * parent so edits can flag it as modified, and deleting a value marks the parent modified
 * directly. Once the dictionary exists, MetadataValues returns it instead of this object.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Sollavo.Core;
using Sollavo.Core.Metadata;
using Sollavo.Core.Collections;
using Sollavo.Runtime.UniformIds;
using Sollavo.Runtime.UniformIds.Implementation;

namespace Sollavo.Runtime.Structure.Forms.Data.Standard
{
	public abstract class NavigableChildBaseWithMetadata<TParent, TParentKey, TKey> :
		NavigableChildBase<TParent, TParentKey, TKey>, IItemProvider<MetadataKey, IMetadataValue>, IMetadataItemProvider
		where TKey : IComparable<TKey>, IEquatable<TKey>
		where TParentKey : IComparable<TParentKey>, IEquatable<TParentKey>
		where TParent : INavigable<TParentKey>, IHasModifiedFlag
	{
		/// <summary>
		/// Null until the first GetOrCreateItem; every interface member checks for null before
		/// using it.
		/// </summary>
		private IItemProvider<MetadataKey, IMetadataValue> _metadata = null;

		protected NavigableChildBaseWithMetadata(TParent parent) : base(parent) { }

		//
		// IMetadataItemProvider Members
		// 
		#region IMetadataItemProvider Members

		public IItemProvider<MetadataKey, IMetadataValue> MetadataValues
		{
			// While nothing is stored, callers get this object, whose explicit interface members
			// give empty results and create the dictionary when an item is requested.
			get { return _metadata ?? this; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		int IItemProvider<MetadataKey, IMetadataValue>.Count
		{
			get { return _metadata?.Count ?? 0; }
		}

		IEnumerable<IMetadataValue> IItemProvider<MetadataKey, IMetadataValue>.Items
		{
			get { return _metadata?.Items ?? Enumerable.Empty<IMetadataValue>(); }
		}

		IEnumerable<IMetadataValue> IItemProvider<MetadataKey, IMetadataValue>.SortedItems
		{
			get { return _metadata?.SortedItems ?? Enumerable.Empty<IMetadataValue>(); }
		}

		IMetadataValue IItemProvider<MetadataKey, IMetadataValue>.GetItem(MetadataKey key)
		{
			return _metadata?.GetItem(key);
		}

		IMetadataValue IItemProvider<MetadataKey, IMetadataValue>.GetOrCreateItem(MetadataKey key, out bool created)
		{
			// The first request, even one for an existing key, creates the dictionary with hooks
			// for creating, rekeying and deleting items.
			if (_metadata == null)
				_metadata = new DictionaryItemProvider<MetadataKey, IMetadataValue>(
					CreateMetadataItem, ChangeMetadataItemKey, OnDeleteMetadataItem);

			return _metadata.GetOrCreateItem(key, out created);
		}

		private IMetadataValue CreateMetadataItem(MetadataKey key)
		{
			// Values receive the parent so changes to them can set the parent's modified flag.
			return new MetadataValueWithModifiedSupport(Parent, key);
		}

		private static void ChangeMetadataItemKey(IMetadataValue value, MetadataKey newKey)
		{
			(value as ISupportsKeyChange<MetadataKey>)?.ChangeKey(newKey);
		}

		private void OnDeleteMetadataItem(IMetadataValue value)
		{
			Parent.SetModified();
		}

		bool IItemProvider<MetadataKey, IMetadataValue>.ChangeKey(MetadataKey oldKey, MetadataKey newKey)
		{
			// Without a dictionary there is nothing to rename or delete, so both return false.
			return (_metadata != null) && _metadata.ChangeKey(oldKey, newKey);
		}

		bool IItemProvider<MetadataKey, IMetadataValue>.Delete(MetadataKey key)
		{
			return (_metadata != null) && _metadata.Delete(key);
		}

		#endregion IMetadataItemProvider Members
	}
}
