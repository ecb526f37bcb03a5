using Sollavo.Core.Values;

namespace Sollavo.Core.Metadata
{
    /// <summary>
    /// A delegate to get and set a metadata item on a host
    /// </summary>
    public interface IDelegatedMetadataItem<in THost>
    {
        /// <summary>
        /// Gets and sets one metadata item on a host object, identified by Id.
        /// </summary>
        MetadataKey Id { get; }
        Variant GetValue(THost host);
        void SetValue(THost host, Variant value);
    }
}
