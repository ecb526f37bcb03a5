/*
 * Implements IFormsManifestValidator without any checks, reporting every manifest as valid, even
 * when the descriptor or data is null.
 */
using Sollavo.Core.Data.Accessor;
using Sollavo.Core.Metadata;

namespace Sollavo.Runtime.Structure.Manifests
{
    public class AlwaysValidManifestValidator : IFormsManifestValidator
    {
        public bool IsValid(IHasMetadata manifestDescriptor, IBinaryData manifestData)
        {
            return true;
        }
    }
}
