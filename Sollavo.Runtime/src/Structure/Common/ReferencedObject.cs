/*
 * Object tied to a reference that carries its id: the constructor attaches the object to the
 * reference, and ReferenceId, Id and UniformId are all read through the current reference, so they
 * follow it when it changes. PrivateChangeReference detaches the current reference, attaches the
 * new one and then calls OnReferenceChanged with the replaced reference. Dispose detaches the
 * reference only when called explicitly.
 */
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Runtime.UniformIds;
using System;

namespace Sollavo.Runtime.Structure.Common
{
    public abstract class ReferencedObject<TObjectReference, TObject, TReferenceId> : IReferencedObject<TObjectReference, TObject, TReferenceId>
        where TObjectReference : class, IObjectReference<TObject, TReferenceId>
        where TObject : class, IReferencedObject<TObjectReference, TObject, TReferenceId>
        where TReferenceId : IComparable<TReferenceId>, IEquatable<TReferenceId>
    {
        private TObjectReference _reference;
        private bool _disposed;

        protected ReferencedObject(TObjectReference reference)
        {
            _reference = reference;
            // If the concrete type is not TObject, the as cast yields null, and null is what gets
            // attached.
            _reference.Attach(this as TObject);
        }

        ~ReferencedObject() { Dispose(false); }

        public TObjectReference Reference => _reference;
        public TReferenceId ReferenceId => _reference.ReferenceId;
        public void PrivateChangeReference(TObjectReference newRef)
        {
            // newRefId holds the reference being replaced, and it is what OnReferenceChanged
            // receives.
            var newRefId = _reference;
            _reference.Detach();
            _reference = newRef;
            _reference.Attach(this as TObject);
            OnReferenceChanged(newRefId);
        }

        protected abstract void OnReferenceChanged(TObjectReference priorReference);
        public TReferenceId Id => _reference.ReferenceId;

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    if (Reference != null)
                    {
                        // Detach is only called while the reference still holds an object.
                        if (Reference.HasObject)
                        {
                            Reference.Detach();
                        }
                    }
                }

                _disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Keeps the finalizer from calling Dispose(false) later.
            GC.SuppressFinalize(this);
        }

        public Runtime.UniformIds.IUniformId UniformId => Reference.UniformId;

        public virtual Runtime.UniformIds.INavigableByUniformId ParentNavigator => null;
        public abstract IHasUniformId GetChild(IUniformIdSegment segment);
    }
}
