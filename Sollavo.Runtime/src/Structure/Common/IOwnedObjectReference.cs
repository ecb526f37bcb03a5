/*
 * An object reference that belongs to an owner of references. The owner constraint ties the
 * owner's reference type and id type to this reference. Siblings are fetched by id, and created
 * when asked, through the same kind of owner, and the owner can be replaced.
 */
using System;
using Sollavo.Core;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Common
{
    public interface IOwnedObjectReference<TReferencedObject, out TObjectReference, TReferenceId, TReferenceOwner> : IObjectReference<TReferencedObject, TReferenceId>
        where TReferenceId : IComparable<TReferenceId>, IEquatable<TReferenceId>
        where TReferenceOwner : IObjectReferenceOwner<TReferenceOwner, TObjectReference, TReferenceId>
    {
        TReferenceOwner Owner { get; }

        TObjectReference GetSibling(TReferenceId id, bool createIfNotFound);
        void ChangeOwner(TReferenceOwner newOwner);
    }
}
