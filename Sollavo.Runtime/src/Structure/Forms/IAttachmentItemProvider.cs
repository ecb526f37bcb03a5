/*
 * Exposes attachments through an item provider keyed by Variant values.
 */
using Sollavo.Core.Collections;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms.StoredFormset;

namespace Sollavo.Runtime.Structure.Forms
{
    public interface IAttachmentItemProvider
    {
        IItemProvider<Variant, IAttachment> Attachments { get; }
    }
}
