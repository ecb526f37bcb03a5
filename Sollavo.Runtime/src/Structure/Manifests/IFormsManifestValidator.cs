using Sollavo.Core.Metadata;
using Sollavo.Core.Data.Accessor;

namespace Sollavo.Runtime.Structure.Manifests
{
    /// <summary>
    /// Will be used to validate the Xml data encapuslated in the manifest descriptor, using the Xml schmea referenced by 
    /// the manifest descriptor.
    /// </summary>
    public interface IFormsManifestValidator
    {
        /// <summary>
        /// Validates the manifest data against the schema the descriptor names.
        /// </summary>
        bool IsValid(IHasMetadata manifestDescriptor, IBinaryData manifestData);
    }
}
