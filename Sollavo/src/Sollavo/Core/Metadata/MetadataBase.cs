/*
 * Abstract core of IMetadata implementations. Subclasses supply storage: lookup with optional
 * creation, deletion, enumeration, HasValue and Clear. This class builds the public set, get,
 * delete, indexer and Add operations on top of that storage. It raises MetadataChanged after each
 * set or delete through the virtual OnMetadataChanged, which a subclass can override to hold
 * events back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sollavo.Core.Values;

namespace Sollavo.Core.Metadata
{
    public abstract class MetadataBase
        : IMetadata
    {
        public abstract IEnumerator<IMetadataValue> GetEnumerator();

        /// <summary>
        /// With createIfNotFound true, the result must be non-null, because SetValue assigns to it
        /// without checking.
        /// </summary>
        protected abstract IMetadataValue GetMetadataValue(MetadataKey key, bool createIfNotFound);

        protected abstract IMetadataValue CreateMetadataValue(MetadataKey key);
        protected abstract void DoDeleteValue(MetadataKey key);

        public abstract bool HasValue(MetadataKey key);

        public abstract void Clear();

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        protected virtual void OnMetadataChanged(MetadataChangeKind eventKind, MetadataKey key, IMetadataValue value)
        {
            // Copying the delegate to a local keeps a handler removed on another thread between
            // the check and the call from causing a null invocation.
            var del = MetadataChanged;
            if (null != del)
            {
                del(this, new MetadataChangedEventArgs(eventKind, key, value));
            }
        }

        public virtual IMetadataValue SetValue(MetadataKey key, Variant value)
        {
            var md1 = GetMetadataValue(key, true);
            // The value is stored before the event is raised, so handlers read the new value. A
            // newly created entry is reported as Modify as well.
            md1.Value = value;
            OnMetadataChanged(MetadataChangeKind.Modify, key, md1);
            return md1;
        }

        public virtual Variant GetValue(MetadataKey key)
        {
            // A missing key throws rather than returning a default; subclasses such as
            // DictionaryMetadataWithDefault override this.
            var metadataItem = GetMetadataValue(key);
            if (null != metadataItem)
            {
                return metadataItem.Value;
            }
            throw new MetadataException(
                "Unable to find the Metadata value with a key of {0}".FormatWith(key.ToString())
                );
        }

        public virtual IMetadataValue GetMetadataValue(MetadataKey key)
        {
            return GetMetadataValue(key, false);
        }

        public void DeleteValue(MetadataKey key)
        {
            // The entry is fetched before removal so the Delete event carries the removed value.
            // For an absent key, it is null and the event is still raised.
            var metadataItem = GetMetadataValue(key);
            DoDeleteValue(key);
            OnMetadataChanged(MetadataChangeKind.Delete, key, metadataItem);
        }

        public event EventHandler<MetadataChangedEventArgs> MetadataChanged;

        /// <summary>
        /// Gets or sets the value of a metadata item.
        /// </summary>
        /// <param name="key">Key of metadata item</param>
        /// <returns>The value of the metadata item.</returns>
        public Variant this[MetadataKey key]
        {
            get
            {
                return GetValue(key);
            }
            set
            {
                // Rejects null before SetValue, so null is never stored through the indexer.
                if (value == null)
                {
                    throw new ArgumentNullException("Value can not be null");
                }
                SetValue(key, value);
            }
        }

        public void Add(MetadataKey key, Variant value)
        {
            // Add refuses an existing key, unlike the indexer, which overwrites it.
            var md1 = HasValue(key);
            if (md1)
            {
                throw new InvalidOperationException(
                    "The key '{0}' already exists in this metadata.".FormatWith(key.Name)
                    );
            }
            this[key] = value;
        }

    }
}
