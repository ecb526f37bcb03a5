/*
 * Referenced object that also belongs to an owner. Disposal reports the object to its owner
 * through OnOwnedObjectDisposed before the base detaches the reference, and the owner serves as
 * the parent when navigating by uniform id. GetChild throws for every segment, so navigation
 * cannot descend below this object.
 */
using System;

namespace Sollavo.Runtime.Structure.Common
{
    public abstract class OwnedReferencedObject<TObjectReference, TObject, TReferenceId, TObjectOwner> : ReferencedObject<TObjectReference, TObject, TReferenceId>, IOwnedReferencedObject<TObjectReference, TObject, TReferenceId, TObjectOwner>
        where TObjectReference : class, IObjectReference<TObject, TReferenceId>
        where TObject : class, IReferencedObject<TObjectReference, TObject, TReferenceId>
        where TReferenceId : IComparable<TReferenceId>, IEquatable<TReferenceId>
        where TObjectOwner : IObjectOwner<TObject>
    {
        protected OwnedReferencedObject(TObjectOwner owner, TObjectReference reference) : base(reference)
        {
            Owner = owner;
        }

        public TObjectOwner Owner { get; }

        protected override void Dispose(bool disposing)
        {
            // The owner is notified whether or not disposing is true, so this also runs from the
            // base finalizer.
            if (Owner != null && this is TObject obj)
            {
                Owner.OnOwnedObjectDisposed(obj);
            }
            base.Dispose(disposing);
        }

        public override Runtime.UniformIds.INavigableByUniformId ParentNavigator => Owner;

        public override Runtime.UniformIds.IHasUniformId GetChild(Runtime.UniformIds.IUniformIdSegment segment)
        {
            throw new ArgumentOutOfRangeException(nameof(segment), "Invalid Axis");
        }
    }
}
