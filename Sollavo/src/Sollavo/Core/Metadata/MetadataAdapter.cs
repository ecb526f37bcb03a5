// File: MetadataAdapter.cs

using System;
using System.Collections;
using System.Collections.Generic;
using Sollavo.Core.Collections;
using Sollavo.Core.Values;

namespace Sollavo.Core.Metadata
{
	// there would be no reason to reference this class other than to look at the
	// implementation of IMetadata and see how it is done with an IItemProvider<MetadataKey, IMetadataValue>
	public class MetadataAdapter : IMetadata
	{
		private readonly IItemProvider<MetadataKey, IMetadataValue> _namedValues;

		public MetadataAdapter(IItemProvider<MetadataKey, IMetadataValue> namedValues)
		{
			_namedValues = namedValues;
		}
		#region IMetadata Members

		public IEnumerator<IMetadataValue> GetEnumerator()
		{
			return _namedValues.Items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		public void Clear()
		{
			// Clearing is not supported, because the item provider is only reached through single
			// keys.
			throw new NotSupportedException();
		}

		public IMetadataValue SetValue(MetadataKey key, Variant value)
		{
			// The item provider is asked to create the item when missing. Modify is raised for new
			// and existing keys alike.
			var mdv = _namedValues.GetItem(key, true);
			mdv.Value = value;
			OnMetadataChanged(MetadataChangeKind.Modify, key, mdv);
			return mdv;
		}

		public IMetadataValue GetMetadataValue(MetadataKey key)
		{
			return this._namedValues.GetItem(key);
		}

		public Variant GetValue(MetadataKey key)
		{
			IMetadataValue mdv = this._namedValues.GetItem(key);

			// A missing key gives Variant.Unset instead of throwing.
			return mdv == null ? Variant.Unset : mdv.Value;
		}

		public bool HasValue(MetadataKey key)
		{
			return this._namedValues.GetItem(key) != null;
		}

		public Variant this[MetadataKey key]
		{
			get
			{
				return this.GetValue(key);
			}
			set
			{
				this.SetValue(key, value);
			}
		}

		public void DeleteValue(MetadataKey key)
		{
			this._namedValues.Delete(key);
			// Deletion is reported as Delete with a null value. It is raised even when the key was
			// absent.
			OnMetadataChanged(MetadataChangeKind.Delete, key, null);
		}

		void IMetadata.Add(MetadataKey key, Variant value)
		{
			// Refuses duplicates, then goes through the indexer, so MetadataChanged still fires.
			if (this.HasValue(key))
				throw new InvalidOperationException("The key '{0}' already exists in this metadata.".FormatWith(key.Name));
			this[key] = value;
		}

		public event EventHandler<MetadataChangedEventArgs> MetadataChanged;

		public IItemProvider<MetadataKey, IMetadataValue> GetAsItemProvider()
		{
			return _namedValues;
		}

		private void OnMetadataChanged(MetadataChangeKind changeKind, MetadataKey key, IMetadataValue value)
		{
			MetadataChanged?.Invoke(this, new MetadataChangedEventArgs(changeKind, key, value));
		}

		#endregion
	}
}
