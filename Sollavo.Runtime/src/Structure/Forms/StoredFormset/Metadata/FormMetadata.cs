/*
 * Defines two persisted boolean metadata keys for forms, one that marks a form as hidden and one
 * that marks it as customized.
 */
using System.Security.Permissions;
using Sollavo.Core.Metadata;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset.Metadata
{
    public class FormMetadata
    {
        public static readonly MetadataKey IsHidden = new MetadataKey
            {
                Name = "Form.IsHidden",
                IntrinsicType = typeof(bool),
                PersistValue = true
            };

        public static readonly MetadataKey IsCustomized = new MetadataKey()
        {
            Name = "Form.IsCustomized",
            IntrinsicType = typeof(bool),
            PersistValue = true
        };
    }
}
