/*
 * Stands in for metadata that holds nothing. Enumeration is empty and lookups report absence,
 * writes throw, and Clear and DeleteValue do nothing. Singleton is a shared instance, and Provider
 * is an empty item provider.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Collections;
using Sollavo.Core.Values;

namespace Sollavo.Core.Metadata
{
	public class NullMetadata : IMetadata
	{
		public static readonly IMetadata Singleton = new NullMetadata();
		public static readonly IItemProvider<MetadataKey, IMetadataValue> Provider = EmptyItemProvider<MetadataKey, IMetadataValue>.Default;

		public IEnumerator<IMetadataValue> GetEnumerator()
		{
			return Enumerable.Empty<IMetadataValue>().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public void Clear()
		{
		}

		/// <summary>
		/// Reading through the indexer goes to GetValue and so throws, even though HasValue reports
		/// false for the same key.
		/// </summary>
		public Variant this[MetadataKey key]
		{
			get
			{
				return GetValue(key);
			}
			set
			{
				throw new InvalidOperationException();
			}
		}

		void IMetadata.Add(MetadataKey key, Variant value)
		{
			throw new InvalidOperationException();
		}

		public IMetadataValue SetValue(MetadataKey key, Variant value)
		{
			throw new InvalidOperationException();
		}

		public IMetadataValue GetMetadataValue(MetadataKey key)
		{
			return null;
		}

		public Variant GetValue(MetadataKey key)
		{
			// Throws for every key rather than returning an unset value, so callers need HasValue
			// or GetMetadataValue, which returns null.
			throw new MetadataException(StringExtensions.FormatWith("Unable to find the Metadata value for {0}", key.ToString()));
		}

		public bool HasValue(MetadataKey key)
		{
			return false;
		}

		public void DeleteValue(MetadataKey key)
		{
		}

		public event EventHandler<MetadataChangedEventArgs> MetadataChanged;
	}
}
