/*
 * Marks an item that exposes a settable collection of attachments keyed by Variant.
 */
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms.StoredFormset;

namespace Sollavo.Runtime.Structure.Generic.StoredItem
{
    public interface IHasAttachments
    {
        IItemProvider<Variant, IAttachment> Attachments
        {
            get;
            set;
        }
    }
}
