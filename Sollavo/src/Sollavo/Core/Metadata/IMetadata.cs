/*
 * A keyed bag of Variant values, read and written by indexer or by methods, and raising
 * MetadataChanged.
 */
using Sollavo.Core.Values;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Sollavo.Core.Metadata
{
    /// <summary>
    /// A general purpose name, object pair bag.  
    /// </summary>
    public interface IMetadata : IEnumerable<IMetadataValue>
    {
        Variant this[MetadataKey key] { get; set; }
        void Clear();
        /// <summary>
        /// Hidden from editor completion; Add together with IEnumerable lets collection initializer
        /// syntax fill an IMetadata.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void Add(MetadataKey key, Variant value);
        /// <summary>
        /// Unlike the indexer setter, it returns the stored entry.
        /// </summary>
        IMetadataValue SetValue(MetadataKey key, Variant value);
        IMetadataValue GetMetadataValue(MetadataKey key);
        Variant GetValue(MetadataKey key);
        bool HasValue(MetadataKey key);
        void DeleteValue(MetadataKey key);
        event EventHandler<MetadataChangedEventArgs> MetadataChanged;
    }
}
