/*
 * Base for bindings that link a presentation element to a runtime element by id. Update is the
 * entry point: with no BindingId it calls Clear. Otherwise it calls the subclass's Resolve only
 * when nothing is resolved yet or BindingId no longer matches ResolvedBindingId, so repeated calls
 * skip Resolve while the ids still match. Equality, hashing and ordering all use the pair
 * BindingId and ResolvedBindingId.
 */
using Sollavo.Core.Extensions;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.UniformIds;
using System;

namespace Sollavo.Runtime.Presentation
{
    public abstract class ElementBinding : IElementBinding
    {
        protected ElementBinding(IUniformId bindingId)
        {
            BindingId = bindingId;
        }

        #region IEquatable<IElementBinding>

        public virtual bool Equals(IElementBinding other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return
                Equals(other.BindingId, BindingId) &&
                Equals(other.ResolvedBindingId, ResolvedBindingId)
                ;

        }

        #endregion

        #region IComparable Members

        public virtual int CompareTo(IElementBinding other)
        {
            // CompareToAndHandleNull is used because either id may be null. The resolved id only
            // breaks ties on BindingId.
            var result = BindingId.CompareToAndHandleNull(other.BindingId);
            if (result == 0)
            {
                return ResolvedBindingId.CompareToAndHandleNull(other.ResolvedBindingId);
            }
            return result;
        }

        #endregion

        public IUniformId BindingId { get; private set; }

        public IUniformId ResolvedBindingId { get; protected set; }

        public void Update()
        {
            if (BindingId == null)
            {
                Clear();
                return;
            }
            // Resolve is expected to set ResolvedBindingId; if it stays null, every Update
            // resolves again.
            if (ResolvedBindingId == null || !BindingId.Matches(ResolvedBindingId))
            {
                Resolve();
            }
        }

        public abstract IRuntimeElement BoundElement { get; }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (!(obj is IElementBinding))
            {
                return false;
            }

            return Equals((IElementBinding)obj);
        }

        public override int GetHashCode()
        {
            // Multiplying by 397 spreads the first hash before the XOR, and a null id contributes
            // 0.
            return ((BindingId != null ? BindingId.GetHashCode() : 0) * 397) ^ (ResolvedBindingId != null ? ResolvedBindingId.GetHashCode() : 0);
        }

        protected abstract void Resolve();

        protected virtual void Clear()
        {
            ResolvedBindingId = null;
        }
    }
}
