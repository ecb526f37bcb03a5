/*
 * Returns true only when the descriptor is non-null and its metadata has a Prevent2DFormDup entry
 * whose value is true. A missing entry counts as false.
 */
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;

namespace Sollavo.Runtime.Structure.Forms.Masters
{
    public static class IFormMasterDescriptorExtensions
    {
        public static bool ShouldPrevent2DFormDuplication(this IFormMasterDescriptor formMasterDescriptor)
        {
            return formMasterDescriptor != null && 
                   formMasterDescriptor.Metadata.HasValue(FormMasterMetadata.Prevent2DFormDup) && 
                   formMasterDescriptor.Metadata.GetValue(FormMasterMetadata.Prevent2DFormDup).AsBool;
        }
    }
}
