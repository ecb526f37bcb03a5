/*
 * Event payload describing one change: its kind, the affected key, and the entry involved.
 */
using System;

namespace Sollavo.Core.Metadata
{
    public class MetadataChangedEventArgs : EventArgs
    {
        public MetadataChangedEventArgs(MetadataChangeKind eventKind, MetadataKey key, IMetadataValue value)
        {
            EventKind = eventKind;
            Key = key;
            Value = value;
        }

        public MetadataChangeKind EventKind { get; private set; }
        public MetadataKey Key { get; private set; }
        /// <summary>
        /// For Delete events from MetadataBase, this is the entry fetched before removal, and it is
        /// null if the key was absent.
        /// </summary>
        public IMetadataValue Value { get; private set; }
    }
}
