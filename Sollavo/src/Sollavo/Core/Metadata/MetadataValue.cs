/*
 * Pairs a MetadataKey with a Variant value and also exposes the key as Id; ChangeKey swaps the key
 * and keeps the value.
 */
using System.Diagnostics;
using Sollavo.Core.Collections;
using Sollavo.Core.Values;

namespace Sollavo.Core.Metadata
{
    /// <summary>
    /// The debugger shows the value, labelled with the key.
    /// </summary>
    [DebuggerDisplay("{Value}", Name = "{Id}")]
    public class MetadataValue : IMetadataValue
    {
        public MetadataValue(MetadataKey key)
        {
            Key = key;
        }

        #region Implementation of IValue<Variant>

        public Variant Value { get; set; }

        #endregion

        #region Implementation of IIdentifiableValue<MetadataKey,Variant>

        /// <summary>
        /// Id and Key always return the same key.
        /// </summary>
        public MetadataKey Id
        {
            get { return Key; }
        }

        #endregion

        #region Implementation of IMetadataValue

        public MetadataKey Key { get; private set; }

        #endregion

        #region Implementation of ISupportsKeyChange<MetadataKey>

        public void ChangeKey(MetadataKey newKey)
        {
            Key = newKey;
        }

        #endregion
    }
}
