/*
 * Wraps an identifier together with an optional attached object, so a reference can exist before
 * or after its target does. Attach and Detach form a strict pair: attaching twice, or detaching an
 * empty reference, throws InvalidOperationException. The owned variant adds an owner that supplies
 * both sibling lookups and the parent of the reference's uniform id, and references of that kind
 * never produce child ids.
 */
using System;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Common
{
    public abstract class ObjectReference<TReferencedType, TReferenceId> :
        HasUniformIdIdentifiableBase<TReferenceId>, IObjectReference<TReferencedType, TReferenceId>
        where TReferencedType : class where TReferenceId:IComparable<TReferenceId>, IEquatable<TReferenceId>
    {
        protected ObjectReference(TReferenceId id)
        {
            ReferenceId = id;
        }

        /// <summary>
        /// Settable, and Id reads it, so changing it changes the identity reported through the
        /// uniform-id base.
        /// </summary>
        public TReferenceId ReferenceId { get; set; }
        public TReferencedType Object { get; private set; }

        public TReferencedType SafeObject
        {
            get
            {
                if (Object != null) return Object;

                throw new InvalidOperationException($"Attempt to access type {typeof(TReferencedType).Name} when no object is attached to the reference object");
            }
        }

        public bool HasObject => Object != null;

        /// <summary>
        /// Attaching null leaves HasObject false, so a later Attach still succeeds and Detach still
        /// throws.
        /// </summary>
        public void Attach(TReferencedType obj)
        {
            if (HasObject)
            {
                throw new InvalidOperationException("Reference already attached to an object");
            }

            Object = obj;
        }

        protected virtual void OnDetach()
        {
        }

        public void Detach()
        {
            if (!HasObject)
            {
                throw new InvalidOperationException("Reference already detached");
            }
            // OnDetach runs before Object is cleared, so an override can still read the object
            // being released.
            OnDetach();
            Object = default(TReferencedType);
        }

        public override TReferenceId Id => ReferenceId;
    }

    public abstract class OwnedObjectReference<TReferencedObject, TObjectReference, TReferenceId, TReferenceOwner> :
        ObjectReference<TReferencedObject, TReferenceId>,
        IOwnedObjectReference<TReferencedObject, TObjectReference, TReferenceId, TReferenceOwner>
        where TReferencedObject:class where TReferenceId: IComparable<TReferenceId>, IEquatable<TReferenceId>
        where TReferenceOwner: IObjectReferenceOwner<TReferenceOwner, TObjectReference, TReferenceId>
    {
        public TReferenceOwner Owner { get; private set; }

        protected OwnedObjectReference(TReferenceOwner owner, TReferenceId id) : base(id)
        {
            Owner = owner;
        }

        public TObjectReference GetSibling(TReferenceId id, bool createIfNotFound)
        {
            return Owner.GetChildReference(id, createIfNotFound);
        }

        /// <summary>
        /// No checks are made; later GetSibling calls and the uniform-id parent both come from the
        /// new owner.
        /// </summary>
        public void ChangeOwner(TReferenceOwner newOwner)
        {
            Owner = newOwner;
        }

        protected override IUniformId GetUniformIdParent() => Owner.UniformId;

        /// <summary>
        /// Owned references sit at the bottom of the uniform-id tree, so any request for a child id
        /// throws.
        /// </summary>
        public override IUniformId CreateChildId(IUniformIdSegment segment)
        {
            throw new InvalidOperationException("Attempt to create invalid uniform id");
        }

        public override string ToString()
        {
            return this.ToCanonicalString();
        }
    }
}
