/*
 * Declares two persisted metadata keys for forms: one whose value is a single string, and one
 * whose value is an array of strings.
 */
using Sollavo.Core.Metadata;

namespace Sollavo.IntelliForms.Forms.Storage
{
    public sealed class IfFormMetadata
    {
        public static readonly MetadataKey BonlineFormMasterKey = new MetadataKey
            {
                Name = "Form_BonlineFormMaster", 
                IntrinsicType = typeof(string),
                PersistValue = true
            };

        public static readonly MetadataKey FormsAddedKey = new MetadataKey
            {
                Name = "Forms_Added",
                IntrinsicType = typeof(string[]),
                PersistValue = true
            };
    }
}
