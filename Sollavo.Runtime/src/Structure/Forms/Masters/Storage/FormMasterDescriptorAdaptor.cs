/*
 * Wraps a FormMasterId and an IMetadata, both captured once in the constructor, as an
 * IFormMasterDescriptor. Both properties return the stored references unchanged, and nothing is
 * checked for null.
 */
using Sollavo.Core.Identity;
using Sollavo.Core.Metadata;

namespace Sollavo.Runtime.Structure.Forms.Masters.Storage
{
    public class FormMasterDescriptorAdaptor : IFormMasterDescriptor
    {
        private readonly FormMasterId _id;
        private readonly IMetadata _metadata;

        public FormMasterDescriptorAdaptor(FormMasterId id, 
            IMetadata metadata)
        {
            _id = id;
            _metadata = metadata;
        }

        public IMetadata Metadata => _metadata;

        public FormMasterId Id => _id;
    }
}
