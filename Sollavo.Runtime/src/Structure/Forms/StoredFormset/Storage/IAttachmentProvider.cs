/*
 * Serves attachments keyed by Variant values and exposes a storage path that is also a Variant.
 */
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Model;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset.Storage
{
    public interface IAttachmentProvider : IItemProvider<Variant, IAttachment>
    {
        Variant StoragePath { get; }
    }
}
