using Sollavo.Core.Metadata;
using Sollavo.Core.Values;

namespace Sollavo.Core.Preferences
{
    /// <summary>
    /// One preference as an editor sees it: the key, how it is presented, and its value, which is
    /// read from and written to the preference metadata.
    /// </summary>
    public class PreferenceItem
    {
        public PreferenceItem(IMetadata metadata, MetadataKey key, IPreferenceInfo info)
        {
            Metadata = metadata;
            Key = key;
            Info = info;
        }

        public IMetadata Metadata { get; private set; }

        public MetadataKey Key { get; private set; }

        public IPreferenceInfo Info { get; private set; }

        public Variant Value
        {
            get { return Metadata[Key]; }
            set { Metadata[Key] = value; }
        }

        /// <summary>
        /// The value an editor fills in when the preference has none of its own; null until one
        /// is set.
        /// </summary>
        public object DefaultValue { get; set; }

        /// <summary>
        /// Raised when the preference's value is reset, so an open editor reads it again.
        /// </summary>
        public event System.EventHandler ValueReset;
    }
}
