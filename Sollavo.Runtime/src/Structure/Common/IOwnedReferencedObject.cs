/*
 * A referenced object that also has an owner. The constraints require its reference to point back
 * to this object type and the owner to own objects of this type, so the object, reference and
 * owner types stay matched.
 */
using System;
using Sollavo.Core;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Common
{
    public interface IOwnedReferencedObject<TObjectReference, TObject, TReferenceId, out TObjectOwner> : IReferencedObject<TObjectReference, TObject, TReferenceId>
        where TObjectReference : IObjectReference<TObject, TReferenceId>
        where TObject : IReferencedObject<TObjectReference, TObject, TReferenceId>
        where TReferenceId : IComparable<TReferenceId>, IEquatable<TReferenceId>
        where TObjectOwner : IObjectOwner<TObject>
    {
        TObjectOwner Owner { get; }
    }
}
